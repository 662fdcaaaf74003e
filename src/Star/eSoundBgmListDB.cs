/*
 * BGM IDs grouped by their leading digit; the values are sparse, so Max 30006 is one past the last
 * ID, not a count.
 */
namespace Star
{
	public enum eSoundBgmListDB
	{
		None = -1,

		BGM_TITLE = 0,
		BGM_TOWN_1 = 10000,
		BGM_TOWN_2 = 10001,
		BGM_TOWN_3 = 10002,
		BGM_QUESTSELECT = 10003,
		BGM_GACHA = 10004,
		BGM_GACHAPLAY = 10005,
		BGM_BATTLE_1 = 10006,
		BGM_BATTLE_2 = 10007,
		BGM_BATTLE_3 = 10008,
		BGM_BATTLE_4 = 10009,
		BGM_BATTLE_5 = 10010,
		BGM_BATTLE_WIN = 10011,
		/// <summary>
		/// ADV IDs keep counting from the block above, so they start at 20012, not 20000.
		/// </summary>
		BGM_ADV_1 = 20012,
		BGM_ADV_2 = 20013,
		BGM_ADV_3 = 20014,
		BGM_ADV_4 = 20015,
		BGM_ADV_5 = 20016,
		BGM_ADV_6 = 20017,
		BGM_ADV_7 = 20018,
		BGM_ADV_8 = 20019,
		BGM_ADV_9 = 20020,
		BGM_ADV_10 = 20021,
		BGM_ADV_11 = 20022,
		BGM_ADV_12 = 20023,
		BGM_ADV_13 = 20024,
		BGM_ADV_14 = 20025,
		BGM_ADV_15 = 20026,
		BGM_ADV_16 = 20027,
		BGM_ADV_17 = 20028,
		BGM_ADV_18 = 20029,
		BGM_5_FIGHTER = 30000,
		BGM_5_PRIEST = 30001,
		BGM_5_KNIGHT = 30002,
		BGM_5_MAGICIAN = 30003,
		BGM_5_ALCHMIST = 30004,
		BGM_4_COMMON = 30005,

		Max = 30006,
	}
}
