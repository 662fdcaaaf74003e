/*
 * Scans the weapon list in order by m_ID and stops at the first match. When nothing matches,
 * GetParam returns a default struct. That struct's bonus array is null, so IsBonusItem returns
 * false for an unknown weapon.
 */
namespace Star
{
	public static class WeaponListDB_Ext
	{
		public static WeaponListDB_Param GetParam(this WeaponListDB db, int weaponID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == weaponID)
				{
					return db.m_Params[i];
				}
			}
			return default(WeaponListDB_Param);
		}

		public static bool IsExistParam(this WeaponListDB db, int weaponID)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_ID == weaponID)
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsBonusItem(this WeaponListDB db, int weaponID, int itemID)
		{
			WeaponListDB_Param param = db.GetParam(weaponID);
			// For example, bonus IDs 3 and 7 with item 7 give true, and item 5 gives false.
			return param.m_BonusItemIDs != null && System.Array.IndexOf(param.m_BonusItemIDs, itemID) >= 0;
		}
	}
}
