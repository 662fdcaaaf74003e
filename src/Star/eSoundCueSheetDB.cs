namespace Star
{
	public enum eSoundCueSheetDB
	{
		/// <summary>
		/// システム、BGM用組み込みシート.
		/// </summary>
		BGM_builtin = 0,

		/// <summary>
		/// Values follow declaration order from 0, and BGM_builtin is 0.
		/// </summary>
		BGM,
		BGM_adv,                    // ADV専用BGM
		BGM_uniqueSkill,            // Uniqueワーク必殺技のムービーに使っているBGM
		System,
		Battle,
		Town,
		Room,
		ADV,
		Gacha,
		Mix,
		/// <summary>
		/// The voice sheets follow the same order as voice_000 to voice_011 in eSoundVoiceListDB.
		/// </summary>
		Voice_Original_000,         // カンナ
		Voice_Original_001,         // ここ
		Voice_Original_002,         // ひより
		Voice_Original_003,         // 離未
		Voice_Original_004,         // 夜々
		Voice_Original_005,         // 紗路
		Voice_Original_006,         // 椿
		Voice_Original_007,         // 樹璃
		Voice_Original_008,         // 岬
		Voice_Original_009,         // 京華
		Voice_Original_010,         // 兎月アンヌ
		Voice_Original_011,         // JM
		/// <summary>
		/// Max is the count of cue sheets.
		/// </summary>
		Max
	}
}
