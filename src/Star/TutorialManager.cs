/*
 * Tracks tutorial progress on the client: a main sequence value, the list of tip IDs already
 * shown, and room and town sub-steps derived from those tips and from room and town data. Tip
 * windows open through GameSystem's TutorialTipsUI. When one closes, the flow either ends locally
 * or, if the tip's DB row has m_IsAPI set, posts the tip to the server, records it on success and
 * then calls the caller's callback. The finish, party-set and tutorial-quest requests each keep
 * one stored callback, queue their work through NetworkQueueManager or QuestManager, and invoke
 * that callback from the response handler.
 */
using System.Collections.Generic;
using Galvitia;

namespace Star
{
	/// <summary>
	/// 各種チュートリアル.
	/// </summary>
	public sealed class TutorialManager
	{
		/// <summary>
		/// Quest ID used by the tutorial quest chain for the chapter lookup, the quest selection
		/// and the quest-log request.
		/// </summary>
		private const int TUTORIAL_QUEST_ID = 1100010;

		/// <summary>
		/// Every method here that checks IsSkip treats true as "tutorial done". As written, the
		/// getter returns false and the setter stores nothing, so those branches do not run.
		/// </summary>
		public bool IsSkip
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Defaults to Finish, so IsFinishedTutorialSeq is true until a setter or
		/// ApplyNextTutorialSeq changes it.
		/// </summary>
		private eTutorialSeq m_TutorialSeq = eTutorialSeq.Finish;

		public bool IsFinishedTutorialSeq()
		{
			if( this.IsSkip )
			{
				return true;
			}

			if( this.GetTutoarialSeq() == eTutorialSeq.Finish )
			{
				return true;
			}

			return false;
		}

		public eTutorialSeq GetTutoarialSeq()
		{
			if( this.IsSkip )
			{
				return eTutorialSeq.Finish;
			}

			return m_TutorialSeq;
		}

		public void SetTutoarialSeq( eTutorialSeq tutorialSeq )
		{
			m_TutorialSeq = tutorialSeq;
		}

		/// <summary>
		/// Casts the raw int without checking it against the enum's defined values, so any number
		/// is stored.
		/// </summary>
		public void SetTutoarialSeq(int tutorialSeq)
		{
			m_TutorialSeq = (eTutorialSeq)tutorialSeq;
		}

		/// <summary>
		/// Moves to the next enum value by adding one to the stored value, with no comparison to
		/// Finish. For example, a stored value of 3 becomes 4, and 4 is returned.
		/// </summary>
		public eTutorialSeq ApplyNextTutorialSeq()
		{
			eTutorialSeq step = (eTutorialSeq)(m_TutorialSeq + 1);
			m_TutorialSeq = step;

			return m_TutorialSeq;
		}

		private List<eTutorialTipsListDB> m_OccurredTipsIDs = new List<eTutorialTipsListDB>();

		/// <summary>
		/// Returns the live list, so changes made by a caller alter this manager's state. A later
		/// SetTipsIDs swaps in a new list, after which an old reference no longer tracks it.
		/// </summary>
		public List<eTutorialTipsListDB> GetOccurredTipsIDs()
		{
			return m_OccurredTipsIDs;
		}

		/// <summary>
		/// Replaces the whole list from int IDs, keeping their order and any duplicates; unlike
		/// AddOccurredTipsID it does not filter repeats.
		/// </summary>
		public void SetTipsIDs( int[] tipsIDs )
		{
			m_OccurredTipsIDs = new List<eTutorialTipsListDB>();
			for( int i = 0; i < tipsIDs.Length; i++ )
			{
				m_OccurredTipsIDs.Add( (eTutorialTipsListDB)tipsIDs[i] );
			}
		}

		/// <summary>
		/// Adds only when the ID is absent, so entries added through this method are never
		/// duplicated.
		/// </summary>
		public void AddOccurredTipsID( eTutorialTipsListDB tipsID )
		{
			if( !m_OccurredTipsIDs.Contains( tipsID ) )
			{
				m_OccurredTipsIDs.Add( tipsID );
			}
		}

		public bool IsOccurredTips( eTutorialTipsListDB tipsID )
		{
			if( this.IsSkip )
			{
				return true;
			}

			return m_OccurredTipsIDs.Contains( tipsID );
		}

		/// <summary>
		/// When the tip was already seen, returns false, opens nothing and never invokes
		/// onComplete, so the caller must continue on its own. Otherwise it opens the window and
		/// returns true.
		/// </summary>
		public bool OpenTipsWindowIfNotOccurred( eTutorialTipsListDB tipsID, System.Action onComplete = null, System.Action onOpend = null )
		{
			if( this.IsOccurredTips( tipsID ) )
			{
				return false;
			}

			this.OpenTipsWindow( tipsID, onComplete, onOpend );

			return true;
		}

		/// <summary>
		/// The tip ID and onComplete are kept in single fields, so opening another tip before this
		/// one finishes replaces both. The UI's close callback is routed to
		/// OnCompleteTutorialTipsUI, while onOpend goes straight to the UI.
		/// </summary>
		public void OpenTipsWindow( eTutorialTipsListDB tipsID, System.Action onComplete = null, System.Action onOpend = null )
		{
			m_CurrentTutorialTipsID = tipsID;

			this.OnCompleteTutorialTipsWindow = onComplete;

			SingletonMonoBehaviour<GameSystem>.Inst.TutorialTipsUI.Open( tipsID );
			SingletonMonoBehaviour<GameSystem>.Inst.TutorialTipsUI.SetOnClickCloseCallback( this.OnCompleteTutorialTipsUI );
			SingletonMonoBehaviour<GameSystem>.Inst.TutorialTipsUI.SetOnOpendCallback( onOpend );
		}
		private event System.Action OnCompleteTutorialTipsWindow = null;

		/// <summary>
		/// Runs when the tips UI is closed. A nonzero m_IsAPI in the tip's DB row sends the server
		/// request and defers the callback to its response. Zero calls the callback at once and
		/// does not add the tip to the occurred list here.
		/// </summary>
		private void OnCompleteTutorialTipsUI()
		{
			int isAPI = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TutorialTipsListDB.GetParam( m_CurrentTutorialTipsID ).m_IsAPI;
			if( isAPI != 0 )
			{
				this.Request_TutorialTipsAdd();
			}
			else
			{
				this.OnCompleteTutorialTipsWindow.Call();
			}
		}

		// API系 ==============================
		private void Request_TutorialTipsAdd()
		{
			TIPRequestTypes.Add param = new TIPRequestTypes.Add();
			// The tip ID is sent as the decimal string of its enum value.
			param.tipId = ( (int)m_CurrentTutorialTipsID ).ToString();

			MeigewwwParam wwwParam = TIPRequest.Add( param, this.OnResponse_TutorialTipsAdd );
			NetworkQueueManager.Request( wwwParam );

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		/// <summary>
		/// チュートリアルのヒント完了通知のレスポンス.
		/// </summary>
		/// <param name="wwwParam"></param>
		private void OnResponse_TutorialTipsAdd( MeigewwwParam wwwParam )
		{
			// A null parsed response returns early, so OnCompleteTutorialTipsWindow is not called
			// in that case.
			TIPResponseTypes.Add res = TIPResponse.Add( wwwParam, ResponseCommon.DialogType.None );

			if( res == null )
				return;

			// 対象apiのエラーIDを取得する,エラーIDのハンドリングは呼び出し元で行う
			WWWTypes.ResultCode code = res.GetResult();
			switch( code )
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// 成功したら追加する
						AddOccurredTipsID( m_CurrentTutorialTipsID );
					}
					break;

				default:
					break;
			}

			// Runs for SUCCESS and for every other result code, so the caller continues even when
			// the tip was not recorded.
			this.OnCompleteTutorialTipsWindow.Call();
		}

		private eTutorialTipsListDB m_CurrentTutorialTipsID = eTutorialTipsListDB.INVALID;


		// チュートリアル終了通知
		public void Request_TutorialFinish( System.Action onResponse )
		{
			// Replaces any earlier callback, so only the latest caller is notified.
			m_OnComplete_TutorialFinish = onResponse;

			TUTORIALRequestTypes.Add param = new TUTORIALRequestTypes.Add();
			param.stepCode = -1;

			MeigewwwParam wwwParam = TUTORIALRequest.Add( param, OnResponse_TutorialFinish );
			NetworkQueueManager.Request( wwwParam );

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_TutorialFinish( MeigewwwParam wwwParam )
		{
			TUTORIALResponseTypes.Add res = TUTORIALResponse.Add( wwwParam, ResponseCommon.DialogType.None );

			if( res == null )
				return;

			WWWTypes.ResultCode retcode = res.GetResult();
			// Only SUCCESS marks the sequence Finish and sends the AppsFlyer tutorial-clear event,
			// and only when that handler instance exists. Other results leave the sequence
			// unchanged but still call the stored callback; a null response returns without
			// calling it.
			if( retcode == WWWTypes.ResultCode.SUCCESS )
			{
				// チュートリアル完了
				this.SetTutoarialSeq( eTutorialSeq.Finish );

				if( AppsFlyersHandler.Instance != null )
				{
					AppsFlyersHandler.Instance.TrackEvent_TutorialClear();
				}
			}

			m_OnComplete_TutorialFinish.Call();
		}
		private event System.Action m_OnComplete_TutorialFinish = null;


		// パーティ編成
		public void Request_TutorialPartySet( System.Action onResponse )
		{
			// Replaces any earlier callback, as the finish request does.
			m_OnComplete_TutorialPartySet = onResponse;

			TUTORIALRequestTypes.SetParty param = new TUTORIALRequestTypes.SetParty();
			param.stepCode = 5;

			MeigewwwParam wwwParam = TUTORIALRequest.SetParty( param, OnResponse_TutorialPartySet );
			NetworkQueueManager.Request( wwwParam );

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}


		private void OnResponse_TutorialPartySet( MeigewwwParam wwwParam )
		{
			TUTORIALResponseTypes.SetParty res = TUTORIALResponse.SetParty( wwwParam, ResponseCommon.DialogType.None );

			if( res == null )
				return;

			WWWTypes.ResultCode retcode = res.GetResult();
			// On success, the server's battle parties and field party members are written into the
			// user data, then the sequence moves to GachaDecided_NextIsADVGachaAfterPlay. Other
			// results still run the callback with nothing changed.
			if( retcode == WWWTypes.ResultCode.SUCCESS )
			{
				UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;

				APIUtility.wwwToUserData( res.managedBattleParties, userDataMng.UserBattlePartyDatas );
				APIUtility.wwwToUserData( res.managedFieldPartyMembers, userDataMng.UserFieldChara );

				this.SetTutoarialSeq( eTutorialSeq.GachaDecided_NextIsADVGachaAfterPlay );
			}

			m_OnComplete_TutorialPartySet.Call();
		}
		
		private event System.Action m_OnComplete_TutorialPartySet = null;


		// クエスト開始リクエスト.
		public void Request_TutorialQuest( System.Action onComplete )
		{
			// Chains three steps: fetch all quests, then all chapters, then select the tutorial
			// quest and add a quest log. The callback runs only when the log add returns OK; any
			// other result ends the chain without calling it.
			m_OnComplete_TutorialQuest = onComplete;

			GameSystem gs = SingletonMonoBehaviour<GameSystem>.Inst;
			QuestManager questMng = gs.QuestMng;

			questMng.Request_QuestGetAll( this.OnResponse_QuestGetAll, true );
		}
		private event System.Action m_OnComplete_TutorialQuest = null;

		private void OnResponse_QuestGetAll()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.Request_QuestChapterGetAll( this.OnResponse_QuestChapterGetAll, true );
		}


		private void OnResponse_QuestChapterGetAll()
		{
			GameSystem gs = SingletonMonoBehaviour<GameSystem>.Inst;
			QuestManager questMng = gs.QuestMng;

			// Resets the shared SelectQuest before setting it to the tutorial quest's chapter,
			// difficulty and ID, so earlier selections do not carry over.
			QuestManager.ChapterData cd = questMng.GetChapterDataFromQuestID( TUTORIAL_QUEST_ID );
			QuestManager.SelectQuest sq = questMng.GetSelectQuest();
			sq.Reset();

			sq.SetupChapter(cd.m_ChapterID, cd.m_Difficulty, TUTORIAL_QUEST_ID );

			// Forces party slot 0 and saves it, then uses that slot's battle-party MngID for the
			// log request, so UserBattlePartyDatas must hold at least one party.
			LocalSaveData.Inst.SelectedPartyIndex = 0;
			LocalSaveData.Inst.Save();

			long partyMngID = gs.UserDataMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex].MngID;
			questMng.Request_QuestLogAdd( false, TUTORIAL_QUEST_ID, -1, partyMngID, -1, this.OnResponse_QuestLogAdd );

		}

		private void OnResponse_QuestLogAdd( QuestDefine.eReturnLogAdd ret, string errorMessage )
		{
			if( ret == QuestDefine.eReturnLogAdd.OK )
			{
				m_OnComplete_TutorialQuest.Call();
			}
		}

		/// <summary>
		/// Room tutorial stages, in the order CalcRoomTutorialStep checks them; None means no room
		/// tutorial is active.
		/// </summary>
		public enum eRoomTutorialStep : int
		{
			None = 0,
			FirstTips,
			Buy,
			MoveTips,
			EndTips,
		}

		/// <summary>
		/// The Buy step is chosen only when the placed room-object count equals exactly this value.
		/// </summary>
		private const int DEFAULT_ROOMOBJ_NUM = 4;

		public eRoomTutorialStep GetRoomTutorialStep()
		{
			return m_RoomTutorialStep;
		}

		public void SetRoomTutorialStep( eRoomTutorialStep step )
		{
			m_RoomTutorialStep = step;
		}

		public bool IsRoomTutorial()
		{
			return m_RoomTutorialStep != eRoomTutorialStep.None;
		}

		/// <summary>
		/// Stores the first matching stage. For example, Room_001 seen, 4 objects placed and
		/// Room_003 unseen gives Buy; with 5 objects placed and Room_002 unseen it gives MoveTips.
		/// All three tips seen gives None.
		/// </summary>
		public eRoomTutorialStep CalcRoomTutorialStep()
		{
			if( this.IsSkip )
			{
				m_RoomTutorialStep = eRoomTutorialStep.None;
				return m_RoomTutorialStep;
			}

			if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Room_001 ) == false )
			{
				m_RoomTutorialStep = eRoomTutorialStep.FirstTips;
			}
			else if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserRoomObjPlacementNum() == DEFAULT_ROOMOBJ_NUM && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Room_003 ) == false )
			{
				m_RoomTutorialStep = eRoomTutorialStep.Buy;
			}
			else if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Room_002 ) == false )
			{
				m_RoomTutorialStep = eRoomTutorialStep.MoveTips;
			}
			else if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Room_003 ) == false )
			{
				m_RoomTutorialStep = eRoomTutorialStep.EndTips;
			}
			else
			{
				m_RoomTutorialStep = eRoomTutorialStep.None;
			}

			return m_RoomTutorialStep;
		}

		private eRoomTutorialStep m_RoomTutorialStep = eRoomTutorialStep.None;
		
		/// <summary>
		/// Town tutorial stages; None means no town tutorial is active.
		/// </summary>
		public enum eTownTutorialStep : int
		{
			None = 0,
			FirstTips,
			BuildContent,
			WaitBuildContent,
			AfterContentTips,
			BuildWeapon,
			WaitBuildWeapon,
			CompleteWeapon,
			BuildMoney,
			WaitBuildMoney,
			CompleteMoney,
			AfterBuffTips,
			EndTips,
		}

		public eTownTutorialStep GetTownTutorialStep()
		{
			return m_TownTutorialStep;
		}

		public void SetTownTutorialStep( eTownTutorialStep step )
		{
			m_TownTutorialStep = step;
		}

		public bool IsTownTutorial()
		{
			return m_TownTutorialStep != eTownTutorialStep.None;
		}

		/// <summary>
		/// Checks conditions top to bottom and stores the first match. Until Town_003 is seen, the
		/// weapon and money stages come from build counts by category plus IsBuilding and
		/// IsNotAllOpen, with a running build checked before a finished but unopened one. Example:
		/// Town_001 and Town_002 seen, one Item building, no Money building and a build still
		/// timing gives WaitBuildWeapon; once that build is done but unopened, it gives
		/// CompleteWeapon.
		/// </summary>
		public eTownTutorialStep CalcTownTutorialStep()
		{
			if( this.IsSkip )
			{
				m_TownTutorialStep = eTownTutorialStep.None;
				return m_TownTutorialStep;
			}

			UserTownData town = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;

			if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_001 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.FirstTips;
			}
			else if( town.GetBuildNumByCategory( eTownObjectCategory.Contents ) <= 0 && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_004 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.BuildContent;
			}
			else if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_002 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.AfterContentTips;
			}
			else if( !( town.GetBuildNumByCategory( eTownObjectCategory.Item ) > 0 ) && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_003 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.BuildWeapon;
			}
			else if( !( town.GetBuildNumByCategory( eTownObjectCategory.Money ) > 0 ) && this.IsBuilding() && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_003 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.WaitBuildWeapon;
			}
			else if( !( town.GetBuildNumByCategory( eTownObjectCategory.Money ) > 0 ) && this.IsNotAllOpen() && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips(eTutorialTipsListDB.Town_003) == false)
			{
				m_TownTutorialStep = eTownTutorialStep.CompleteWeapon;
			}
			else if( !( town.GetBuildNumByCategory( eTownObjectCategory.Money ) > 0 ) && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_003 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.BuildMoney;
			}
			else if( this.IsBuilding() && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_003 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.WaitBuildMoney;
			}
			else if( this.IsNotAllOpen() && SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_003 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.CompleteMoney;
			}
			else if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_003 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.AfterBuffTips;
			}
			else if( SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsOccurredTips( eTutorialTipsListDB.Town_004 ) == false )
			{
				m_TownTutorialStep = eTownTutorialStep.EndTips;
			}
			else
			{
				m_TownTutorialStep = eTownTutorialStep.None;
			}

			return m_TownTutorialStep;
		}

		private eTownTutorialStep m_TownTutorialStep = eTownTutorialStep.None;
		
		/// <summary>
		/// True when some building has not been opened yet and its build time has not run out.
		/// </summary>
		private bool IsBuilding()
		{
			UserTownData town = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;

			int dataNum = town.GetBuildObjectDataNum();

			for( int i = 0; i < dataNum; i++ )
			{
				UserTownData.BuildObjectData buildObjectData = town.GetBuildObjectDataAt( i );

				long buildTime = UserTownUtil.GetBuildTimeMs( buildObjectData.m_ManageID );

				// Both conditions must hold, so an opened object is ignored even if its time is
				// short. With no build objects the method returns false.
				if( buildTime < UserTownUtil.GetBuildUpTime( buildObjectData.m_ObjID, buildObjectData.m_Lv ) && !buildObjectData.m_IsOpen )
				{
					return true; 
				}
			}

			return false;
		}
		
		/// <summary>
		/// True as soon as any build object has m_IsOpen false, whether or not its build time has
		/// passed; with no build objects it returns false.
		/// </summary>
		private bool IsNotAllOpen()
		{
			UserTownData town = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;

			int dataNum = town.GetBuildObjectDataNum();

			for( int i = 0; i < dataNum; i++ )
			{
				UserTownData.BuildObjectData buildObjectData = town.GetBuildObjectDataAt( i );

				if( !buildObjectData.m_IsOpen )
				{
					return true;
				}
			}

			return false;
		}
	}
}
