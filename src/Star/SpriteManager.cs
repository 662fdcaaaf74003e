/*
 * Loads UI sprites by building a resource path from a folder and a file name, sharing one handler
 * per path. Each LoadAsync call adds a reference and each Unload removes one; the loader handle is
 * released when the count reaches zero. Update should run every frame so that failed loads get
 * retried. The returned handler reports readiness through IsAvailable and Obj.
 */
using System.Collections.Generic;
using Galvitia;

namespace Star
{
	/// <summary>
	/// UI用スプライトの読み込み。同じパスは参照数を数えて共有し、Unloadで数が0になったら破棄する
	/// </summary>
	public class SpriteManager
	{
		private Dictionary<string, SpriteHandler> m_Hndls = new Dictionary<string, SpriteHandler>();

		/// <summary>失敗した読み込みは成功するまでやり直す</summary>
		public void Update()
		{
			// Failed loads are retried every frame until they succeed or are unloaded.
			foreach (SpriteHandler hndl in m_Hndls.Values)
			{
				if (hndl.Hndl.IsError)
				{
					GalvitiaResourceManager.RetryHandler(hndl.Hndl);
				}
			}
		}

		private SpriteHandler LoadAsync(string dir, string name)
		{
			// Dir CharaIcon and name CharaIcon_12 give Texture/CharaIcon/CharaIcon_12.muast, and
			// the same path always maps to the same handler.
			string path = "Texture/" + dir + "/" + name + ".muast";
			SpriteHandler hndl;
			if (!m_Hndls.TryGetValue(path, out hndl))
			{
				hndl = new SpriteHandler(path, GalvitiaResourceManager.LoadHandler(path));
				m_Hndls.Add(path, hndl);
			}
			// Every request is counted, including the first, so each call needs a matching Unload.
			hndl.RefCount++;
			return hndl;
		}

		public void Unload(SpriteHandler hndl)
		{
			// A handler whose path is no longer registered is ignored, so extra Unload calls after
			// the count hit zero do nothing.
			if (hndl == null || !m_Hndls.ContainsKey(hndl.Path))
			{
				return;
			}
			hndl.RefCount--;
			if (hndl.RefCount <= 0)
			{
				// The entry is removed from the map before unloading, so a later load of the same
				// path starts a fresh handler.
				m_Hndls.Remove(hndl.Path);
				GalvitiaResourceManager.UnloadHandler(hndl.Hndl);
			}
		}

		// キャラ
		public SpriteHandler LoadAsyncCharaIcon(int charaID) { return LoadAsync("CharaIcon", "CharaIcon_" + charaID); }
		public SpriteHandler LoadAsyncCharaCard(int charaID) { return LoadAsync("CharaCard", "CharaCard_" + charaID); }
		public SpriteHandler LoadAsyncBust(int charaID) { return LoadAsync("Bust", "Bust_" + charaID); }
		public SpriteHandler LoadAsyncBustFull(int charaID) { return LoadAsync("BustFull", "BustFull_" + charaID); }
		public SpriteHandler LoadAsyncCharaIllustBust(int charaID) { return LoadAsync("CharaIllustBust", "CharaIllustBust_" + charaID); }
		public SpriteHandler LoadAsyncCharaIllustChara(int charaID) { return LoadAsync("CharaIllustChara", "CharaIllustChara_" + charaID); }
		public SpriteHandler LoadAsyncCharaIllustEdit(int charaID) { return LoadAsync("CharaIllustEdit", "CharaIllustEdit_" + charaID); }
		public SpriteHandler LoadAsyncCharaIllustFull(int charaID) { return LoadAsync("CharaIllustFull", "CharaIllustFull_" + charaID); }
		/// <summary>
		/// Player and enemy order icons share one folder and differ only by prefix and ID kind.
		/// </summary>
		public SpriteHandler LoadAsyncPLOrderIcon(int charaID) { return LoadAsync("OrderIcon", "PLOrderIcon_" + charaID); }
		public SpriteHandler LoadAsyncENOrderIcon(int resourceID) { return LoadAsync("OrderIcon", "ENOrderIcon_" + resourceID); }
		/// <summary>
		/// The NPC enum goes into the name as its numeric value.
		/// </summary>
		public SpriteHandler LoadAsyncNpcIllust(UI.NpcIllust.eNpc npc) { return LoadAsync("NpcIllust", "NpcIllust_" + (int)npc); }
		public SpriteHandler LoadAsyncLibraryOriginalCharaIcon(int id) { return LoadAsync("LibraryOriginalChara", "LibraryOriginalCharaIcon_" + id); }
		/// <summary>
		/// Icon and illustration share the LibraryOriginalChara folder and differ only by prefix.
		/// </summary>
		public SpriteHandler LoadAsyncLibraryOriginalCharaIllust(int id) { return LoadAsync("LibraryOriginalChara", "LibraryOriginalCharaIllust_" + id); }
		public SpriteHandler LoadAsyncContentTitleLogo(eTitleType titleType) { return LoadAsync("ContentTitleLogo", "ContentTitleLogo_" + (int)titleType); }

		// アイテム
		public SpriteHandler LoadAsyncItemIcon(int itemID) { return LoadAsync("ItemIcon", "ItemIcon_" + itemID); }
		public SpriteHandler LoadAsyncWeaponIcon(int weaponID) { return LoadAsync("WeaponIcon", "WeaponIcon_" + weaponID); }
		public SpriteHandler LoadAsyncOrbIcon(int orbID) { return LoadAsync("OrbIcon", "OrbIcon_" + orbID); }
		public SpriteHandler LoadAsyncMasterOrb(int orbID) { return LoadAsync("MasterOrb", "MasterOrb_" + orbID); }
		public SpriteHandler LoadAsyncMasterIllust() { return LoadAsync("MasterIllust", "MasterIllust"); }
		/// <summary>
		/// The name is used as given, with no prefix or ID added.
		/// </summary>
		public SpriteHandler LoadAsyncGachaItemLabelIcon(string name) { return LoadAsync("GachaItemLabel", name); }
		/// <summary>
		/// Both numbers go into the name: town object 3 at level 2 gives TownObjectIcon_3_2.
		/// </summary>
		public SpriteHandler LoadAsyncTownObjectIcon(int townObjectID, int lv) { return LoadAsync("TownObjectIcon", "TownObjectIcon_" + townObjectID + "_" + lv); }
		/// <summary>
		/// The category goes in as its numeric value, ahead of the object ID.
		/// </summary>
		public SpriteHandler LoadAsyncRoomObjectIcon(eRoomObjectCategory category, int roomObjectID) { return LoadAsync("RoomObjectIcon", "RoomObjectIcon_" + (int)category + "_" + roomObjectID); }

		// クエスト
		public SpriteHandler LoadAsyncQuestChapterIcon(int chapterIdx) { return LoadAsync("QuestChapterIcon", "QuestChapterIcon_" + chapterIdx); }
		public SpriteHandler LoadAsyncQuestGroupIcon(int groupID) { return LoadAsync("QuestGroupIcon", "QuestGroupIcon_" + groupID); }
		public SpriteHandler LoadAsyncQuestEventTypeIcon(int eventType) { return LoadAsync("QuestEventTypeIcon", "QuestEventTypeIcon_" + eventType); }

		// 画面
		public SpriteHandler LoadAsyncSceneTitle(string resourceName) { return LoadAsync("SceneTitle", resourceName); }
		public SpriteHandler LoadAsyncBackGround(string fileName) { return LoadAsync("BackGround", fileName); }

		// ADV
		public SpriteHandler LoadAsyncADVBackGround(string fileName) { return LoadAsync("ADVBackGround", fileName); }
		public SpriteHandler LoadAsyncADVSprite(string fileName) { return LoadAsync("ADVSprite", fileName); }
		public SpriteHandler LoadAsyncADVLibraryIcon(int advLibID) { return LoadAsync("ADVLibraryIcon", "ADVLibraryIcon_" + advLibID); }
		/// <summary>
		/// The pose is appended to the base name: pose 2 of base B gives B_2.
		/// </summary>
		public SpriteHandler LoadAsyncADVStandPic(string resourceBaseName, int poseID) { return LoadAsync("ADVStandPic", resourceBaseName + "_" + poseID); }
		/// <summary>
		/// Joins base name, face pattern and face name with underscores, e.g. B_1_smile.
		/// </summary>
		public SpriteHandler LoadAsyncADVFace(string resourceBaseName, int facePattern, string faceName) { return LoadAsync("ADVFace", resourceBaseName + "_" + facePattern + "_" + faceName); }
	}
}
