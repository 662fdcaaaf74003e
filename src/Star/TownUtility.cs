/*
 * Shared town helpers. They pack and unpack build point IDs, with the type in bits 28 to 30, the
 * area in the low 8 bits and the index above it. They also resolve model resource paths by
 * category and time key, read the object and level-up tables through GameSystem's DB manager, pick
 * the day or night BGM, and walk transform trees.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 街の共通処理. ビルドポイントIDは上位ビットが種別(0:エリア 0x10000000:コンテンツ 0x20000000:メニュー 0x40000000:バッファ)、
	/// 下位8ビットがエリア番号、その上がエリア内の番号.
	/// </summary>
	public static class TownUtility
	{
		/// <summary>
		/// The member name becomes the folder and file prefix in GetModelResourcePath, so renaming
		/// a member changes the path that is loaded.
		/// </summary>
		public enum eResCategory
		{
			Field,
			Area,
			AreaFree,
			Room,
			Buf,
			BufFree,
			Content,
			MenuBuf,
			Chara,
			MenuChara,
		}

		/// <summary>
		/// Covers the three type bits; an area point has none of them set, so its type reads 0.
		/// </summary>
		public const int POINT_TYPE_MASK = 0x70000000;
		public const int POINT_CONTENT = 0x10000000;
		public const int POINT_BUF = 0x40000000;
		public const int POINT_MENU = 0x20000000;
		private const int SYNC_FIX_BASE = 0x40000000;

		public static int MakeBuildAreaID(int farea, int findex)
		{
			// Area goes in bits 0 to 7 and index in bits 8 to 27. For example, area 3 with index 2
			// gives 3 | (2 << 8) = 0x203. Higher index bits are masked off.
			return (farea & 0xff) | ((findex & 0xfffff) << 8);
		}

		public static int MakeBuildPointID(int farea, int findex)
		{
			// For example, area 3 with index 2 gives 0x40000203.
			return POINT_BUF | MakeBuildAreaID(farea, findex);
		}

		public static int MakeBuildContentID(int fpoint)
		{
			// Only the low 8 bits of fpoint are kept; for example, 0x1A5 becomes 0x100000A5.
			return POINT_CONTENT | (fpoint & 0xff);
		}

		public static int MakeMenuPointID(int faccesskey)
		{
			// The 28-bit mask keeps the key out of the type bits, and GetMenuPointEnum reverses
			// it.
			return POINT_MENU | (faccesskey & 0xfffffff);
		}

		public static int GetPointToBuildType(int fpoint)
		{
			// Compare the result with POINT_CONTENT, POINT_MENU or POINT_BUF; a result of 0 means
			// an area point.
			return fpoint & POINT_TYPE_MASK;
		}

		public static int GetBuildAreaID(int fpoint)
		{
			return fpoint & 0xff;
		}

		public static int ChangeBuildAreaID(int fpoint, int farea)
		{
			// Keeps the type and index and replaces only the area byte; for example, 0x40000203
			// with area 7 gives 0x40000207.
			return (fpoint & ~0xff) | (farea & 0xff);
		}

		public static eTownMenuType GetMenuPointEnum(int fpoint)
		{
			return (eTownMenuType)(fpoint & 0xfffffff);
		}

		/// <summary>エリア施設は同じ作品(タイトル)のコンテンツ施設のIDに置き換える</summary>
		public static int CalcAreaToContentID(int fobjid)
		{
			TownObjectListDB db = GameSystem.Inst.DbMng.TownObjListDB;
			TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(db, fobjid);
			// Non-area objects keep their own ID, as do area objects with no content object of the
			// same title.
			if (param.m_Category == (int)eTownObjectCategory.Area)
			{
				for (int i = 0; i < db.m_Params.Length; i++)
				{
					// The first content object in table order with a matching m_TitleType wins.
					if (db.m_Params[i].m_Category == (int)eTownObjectCategory.Contents && db.m_Params[i].m_TitleType == param.m_TitleType)
					{
						return db.m_Params[i].m_ID;
					}
				}
			}
			return fobjid;
		}

		public static eTownObjectCategory GetResourceCategory(int fobjid)
		{
			// Unknown IDs give category 0 from the default param.
			return (eTownObjectCategory)TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB, fobjid).m_Category;
		}

		public static bool IsModelResourcePath(eResCategory fcategory, int fresid)
		{
			// These categories never have a model file. The others have one only for a
			// non-negative ID, so a negative ID means no model.
			switch (fcategory)
			{
			case eResCategory.AreaFree:
			case eResCategory.BufFree:
			case eResCategory.Chara:
			case eResCategory.MenuChara:
				return false;
			}
			return fresid >= 0;
		}

		/// <summary>モデルのリソースパス. フィールドは時間帯(0:昼 1:夜)で分かれる</summary>
		public static string GetModelResourcePath(eResCategory fcategory, int fresid, byte ftimekey)
		{
			if (fcategory == eResCategory.Field)
			{
				// Field paths include the time key; for example, resource 2 with time key 1 gives
				// "Prefab/Town/Field/Field_2_1".
				return string.Format("Prefab/Town/Field/Field_{0}_{1}", fresid, ftimekey);
			}
			// Other categories use the enum name twice; for example, Content with ID 12 gives
			// "Prefab/Town/Content/Content_12".
			return string.Format("Prefab/Town/{0}/{0}_{1}", fcategory, fresid);
		}

		public static int SyncFixKey(int fobjid)
		{
			// For example, object ID 5 gives 0x40000005.
			return SYNC_FIX_BASE + fobjid;
		}

		public static eSoundBgmListDB GetTownBgmID()
		{
			// Uses the hour of the managed time: 18:00 to 05:59 gives BGM_TOWN_2, and 06:00 to
			// 17:59 gives BGM_TOWN_1.
			int hour = ScheduleTimeUtil.GetManageUnixTime().Hour;
			if (hour >= 18 || hour < 6)
			{
				return eSoundBgmListDB.BGM_TOWN_2;
			}
			return eSoundBgmListDB.BGM_TOWN_1;
		}

		/// <summary>レベルアップ表の値: Gold=費用 Dorrivik=ポイント費用 BuildTime=建築秒数</summary>
		public static int GetTownObjectLevelUpConfirm(int fobjid, int flevel, TownDefine.eTownLevelUpConditionCategory fcategory)
		{
			TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB, fobjid);
			// The level row is found by the object's m_LevelUpListID and the requested level; a
			// missing row gives 0 for every category.
			TownObjectLevelUpDB_Param lv = TownObjectLevelUpDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjLvUpDB, param.m_LevelUpListID, flevel);
			switch (fcategory)
			{
			case TownDefine.eTownLevelUpConditionCategory.Gold: return lv.m_ExtensionKey;
			case TownDefine.eTownLevelUpConditionCategory.Dorrivik: return lv.m_LimitNum;
			case TownDefine.eTownLevelUpConditionCategory.BuildTime: return lv.m_WakeTime;
			}
			// Any other category returns 0.
			return 0;
		}

		public static Transform FindTransform(Transform ptarget, string fname, int fdepth = 8)
		{
			// Depth-first search that checks each node before its children; the first match in
			// child order wins.
			if (ptarget.name == fname)
			{
				return ptarget;
			}
			// fdepth counts levels below ptarget, so with the default of 8, nodes more than 8
			// levels down are never checked.
			if (fdepth <= 0)
			{
				return null;
			}
			for (int i = 0; i < ptarget.childCount; i++)
			{
				Transform pfind = FindTransform(ptarget.GetChild(i), fname, fdepth - 1);
				if (pfind != null)
				{
					return pfind;
				}
			}
			return null;
		}

		public static void SetRenderLayer(GameObject ptarget, int forder)
		{
			// Includes inactive renderers, so objects enabled later already have the sort order.
			Renderer[] renderers = ptarget.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].sortingOrder = forder;
			}
		}
	}
}
