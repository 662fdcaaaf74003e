/*
 * Carries values between scenes: one scene writes them and a later scene reads them from the same
 * instance. Most are plain auto-properties. The ADV and movie destinations have private setters,
 * so only SetAdvParam and SetMoviePlayParam change them, together with their paired values.
 * ResetSelectionQuestParam clears the quest selection.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// シーンをまたいで受け渡すパラメータ
	/// </summary>
	public class GameGlobalParameter
	{
		/// <summary>
		/// None is the value that ResetSelectionQuestParam sets back.
		/// </summary>
		public enum eQuestStartMode
		{
			None,
			List,
			FromQuestTitle,
		}

		/// <summary>メニューのライブラリから再生するADVの選択状態</summary>
		public class MenuLibraryADVParam
		{
			/// <summary>
			/// -1 until an ADV is chosen.
			/// </summary>
			public int m_AdvId = -1;
			public int m_AdvLibID = -1;
			public eCharaNamedType m_Named = eCharaNamedType.None;
			public int m_SingleorCross;
		}

		/// <summary>ルームショップでの購入/売却の要求</summary>
		public class RoomShopRequestParam
		{
			public bool m_IsBuy;
			public eRoomObjectCategory m_Category;
			public int m_RoomObjID;

			public RoomShopRequestParam(bool isBuy, eRoomObjectCategory category, int roomObjID)
			{
				m_IsBuy = isBuy;
				m_Category = category;
				m_RoomObjID = roomObjID;
			}
		}

		public bool IsRequestedReturnTitle { get; set; }
		public bool IsDirtyPartyEdit { get; set; }
		public List<UserBattlePartyData> SavedPartyData { get; set; }

		public bool IsHomeModeStart { get; set; }
		public bool IsMenuBackToHome { get; set; }
		public bool IsMenuLibraryStart { get; set; }
		public bool IsMenuUpgradeStart { get; set; }
		public MenuLibraryADVParam MenuLibADVParam { get; set; }

		public long SelectedCharaMngID { get; set; }
		public int SelectedPartyMemberIndex { get; set; }
		public long SelectedSupportCharaMngID { get; set; }
		public int SelectedSupportPartyIndex { get; set; }
		public int SelectedSupportPartyMemberIndex { get; set; }

		/// <summary>
		/// Starts at -1 rather than 0 until a room player ID is set.
		/// </summary>
		public long RoomPlayerID { get; set; } = -1;
		public RoomShopRequestParam RoomShopReqParam { get; set; }

		// クエスト
		public bool IsRequestAPIWhenEnterQuestScene { get; set; }
		public eQuestStartMode QuestStartMode { get; set; }
		public bool QuestFirstCleared { get; set; }
		public FriendManager.FriendData QuestFriendData { get; set; }
		public UserSupportData QuestUserSupportData { get; set; }

		// ADV
		public int AdvID { get; set; } = -1;
		/// <summary>
		/// Only SetAdvParam writes this and IsAdvOnlyQuest; AdvID also has a public setter and can
		/// change on its own.
		/// </summary>
		public SceneDefine.eSceneID AdvNextSceneID { get; private set; } = SceneDefine.eSceneID.None;
		public bool IsAdvOnlyQuest { get; private set; }

		// ムービー
		public string MoviePlayFileNameWithoutExt { get; private set; }
		/// <summary>
		/// Only SetMoviePlayParam writes this and the file name.
		/// </summary>
		public SceneDefine.eSceneID MoviePlayToNextSceneID { get; private set; } = SceneDefine.eSceneID.None;

		/// <summary>ADVシーンで再生するADVと終了後の遷移先</summary>
		public void SetAdvParam(int advID, SceneDefine.eSceneID nextSceneID, bool isAdvOnlyQuest)
		{
			AdvID = advID;
			AdvNextSceneID = nextSceneID;
			IsAdvOnlyQuest = isAdvOnlyQuest;
		}

		/// <summary>ムービー再生シーンで再生するファイルと終了後の遷移先</summary>
		public void SetMoviePlayParam(string fileNameWithoutExt, SceneDefine.eSceneID nextSceneID)
		{
			MoviePlayFileNameWithoutExt = fileNameWithoutExt;
			MoviePlayToNextSceneID = nextSceneID;
		}

		/// <summary>クエスト選択の状態を初期化する</summary>
		public void ResetSelectionQuestParam()
		{
			// Only the quest selection is cleared; IsRequestAPIWhenEnterQuestScene keeps its
			// value.
			QuestStartMode = eQuestStartMode.None;
			QuestFirstCleared = false;
			QuestFriendData = null;
			QuestUserSupportData = null;
		}
	}
}
