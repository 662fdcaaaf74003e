using System;
using System.Collections.Generic;

using UnityEngine;

namespace Star
{
	/// <summary>
	/// スター非依存のスタンドアロンAPIです。
	/// </summary>
	public class MissionDummyServerApi : IMissionServerApi
	{
		/// <summary>
		/// Seconds between System mission checks.
		/// </summary>
		const float SYSTEM_CHECK_TIME = 0.5f;
		/// <summary>
		/// Starts at zero, so the first check runs on the first Update after setup.
		/// </summary>
		float m_SystemCheckTime;

		Galvitia.GalvitiaResource.Handler m_DataHandle;
		MissionDataDB m_DataList;

		/// <summary>
		/// Same instance is handed out by GetMissionList, so callers see later state changes
		/// directly.
		/// </summary>
		List<IMissionPakage>						m_List			= new List<IMissionPakage>();
		/// <summary>
		/// First-in, first-out queue of m_KeyManageID values for completions not yet announced.
		/// </summary>
		List<Int64>									m_NewCompList	= new List<Int64>();

		public static IMissionServerApi CreateDummyServer()
		{
			// Reuses an existing component, so repeated calls share one instance and start only
			// one asset load.
			MissionDummyServerApi ret = GameSystem.Inst.GetComponent<MissionDummyServerApi>();
			if( ret == null ) {
				ret = GameSystem.Inst.gameObject.AddComponent<MissionDummyServerApi>();
				// ダミーデータをセットアップ
				ret.m_DataHandle = Galvitia.GalvitiaResourceManager.LoadHandler("Prefab/MissionData.muast", new Galvitia.GalvitiaResource.Option[]{ Galvitia.GalvitiaResource.Option.ResourceKeep });
			}
			return ret;
		}

		//=========================================================.
		//		定常処理
		//=========================================================.
		/// <summary>
		/// ミッションリストの取得
		/// </summary>
		public override List<IMissionPakage> GetMissionList()
		{
			return m_List;
		}

		/// <summary>
		/// 未告知の達成ミッションがあるかどうか
		/// </summary>
		public override bool IsPreComp()
		{
			return m_NewCompList.Count > 0;
		}

		/// <summary>
		/// 未告知の達成ミッションを取得
		/// </summary>
		public override IMissionPakage GetPreCompMission( PopupMaskFunc fmask )
		{
			IMissionPakage ret;

			// Precondition: IsPreComp must be true, because indexing an empty queue throws.
			long key = m_NewCompList[0];
			// The key is dequeued even when no mission matches it, in which case null is returned.
			m_NewCompList.RemoveAt( 0 );
			ret = null;
			for( int i = 0; i < m_List.Count; i++ ) {
				if( m_List[i].m_KeyManageID == key ) {
					ret = m_List[i];
					// Marks the handed-out mission as being shown, so UnlockAction no longer picks
					// it up.
					ret.m_State = eMissionState.PreView;
					break;
				}
			}
			return ret;
		}

		//=========================================================.
		//		補助処理
		//=========================================================.
		private void SetUpDummyData()
		{
			int i;
			Int64 key, time;
			// One day in DateTime ticks: 24 × 3600 s × 10,000,000 ticks per second.
			const Int64 day = 864000000000L;
			IMissionPakage add;
			
			time = ScheduleTimeUtil.GetManageUniversalTime().Ticks;
			MissionDataDB list = this.m_DataList;
			for( i = 0; i < list.m_Params.Length; i++ )  {

				// サーバーでの管理番号が最小なので、まだ受け取ってないのと等価
				if(list.m_Params[i].m_ListUpNo < 0 ) {
					add = new IMissionPakage();

					// ミッションカテゴリの変換
					switch( (eXlsMissionCategory)(list.m_Params[i].m_Category) )
					{
						case eXlsMissionCategory.Days:	add.m_Type	= eMissionCategory.Day;		break;
						case eXlsMissionCategory.Week:	add.m_Type	= eMissionCategory.Week;	break;
						case eXlsMissionCategory.Unlock:add.m_Type	= eMissionCategory.Unlock;	break;
						case eXlsMissionCategory.Event:	add.m_Type	= eMissionCategory.Event;	break;
					}

					// One-based row index, so IDs are unique per row; row 0 gets ID 1.
					add.m_KeyManageID	= i + 1;
					add.m_ListUpID		= list.m_Params[i].m_ID;
					add.m_ActionCategory		= (eXlsMissionSeg)list.m_Params[i].m_ActionNo;
					add.m_ExtensionScriptID		= list.m_Params[i].m_ExtentionScriptID;
					add.m_RateBase				= list.m_Params[i].m_ExtentionFunKey;
					add.m_TargetMessage			= list.m_Params[i].m_TargetMessage;

					// The limit counts whole days from now, so a value of 7 means now + 7 × day
					// ticks.
					key = time + list.m_Params[i].m_LimitTime * day;
					add.m_LimitTime = new DateTime( key, DateTimeKind.Utc); 


					// リワードカテゴリ
					switch( (eXlsMissionRewardType)(list.m_Params[i].m_RewardType) )
					{
						case eXlsMissionRewardType.Item:		add.m_RewardCategory = eMissionRewardCategory.Item;	break;
						case eXlsMissionRewardType.Money:		add.m_RewardCategory = eMissionRewardCategory.Money;	break;
						// Rows with no reward are still filed under the Money category.
						case eXlsMissionRewardType.None:		add.m_RewardCategory = eMissionRewardCategory.Money;	break;
						case eXlsMissionRewardType.LimitedGem:	add.m_RewardCategory = eMissionRewardCategory.Gem;	break;
					}
					add.m_RewardNo				= list.m_Params[i].m_RewardID;
					add.m_RewardNum				= list.m_Params[i].m_RewardNum;

					m_List.Add( add );
				}
			}
		}

		public override bool IsListUp() { return true; }

		//==========================================================
		//		外部入力
		//==========================================================.
		public override void UnlockAction( eXlsMissionSeg fcategory, int factionno )
		{
			int i, max;
			IMissionFunction func = null;

			switch( fcategory )
			{
				case eXlsMissionSeg.System:	func = new MissionFuncSystem();		break;
				case eXlsMissionSeg.Battle:	func = new MissionFuncBattle();		break;
				case eXlsMissionSeg.Town:	func = new MissionFuncTown();		break;
				case eXlsMissionSeg.Room:	func = new MissionFuncRoom();		break;
				// Edit missions are checked with the same Room checker.
				case eXlsMissionSeg.Edit:	func = new MissionFuncRoom();		break;
			}

			// 該当カテゴリを登録する
			if( func != null )
			{
				max = m_List.Count;
				for( i = 0; i < max; i++ )
				{
					// Only missions in Non state for the matching category and script ID are
					// checked, so a mission is queued at most once here.
					if( m_List[i].m_ActionCategory == fcategory &&
						m_List[i].m_ExtensionScriptID == factionno &&
						m_List[i].m_State == eMissionState.Non )
					{
						// これ以上リストアップしない条件を満たしているかのチェック
						if( func.CheckUnlock( m_List[i], m_List ) == true )
						{
							// 完了通知
							m_List[i].m_State = eMissionState.PreComp;
							// A mission whose state has already left Non is skipped, so this path
							// queues it at most once.
							m_NewCompList.Add( m_List[i].m_KeyManageID );
						}
					}
				}
			}
		}

		/// <summary>
		/// ミッションの完了
		/// 通常の達成状況
		/// </summary>
		public override void CompleteMission( Int64 fcompmanageid )
		{
			int i, max;
			max = m_List.Count;
			for( i = 0; i < max; i++ ) {
				if( m_List[i].m_KeyManageID == fcompmanageid ) {
					// Only the first match is updated, and an unknown ID leaves the list
					// unchanged.
					m_List[i].m_State = eMissionState.Comp;
					break;
				}
			}
		}

		//==========================================================
		// システムチェック
		//=========================================================.
		public void Update()
		{
			// Until the asset finishes loading the list stays empty, and setup runs exactly once
			// when m_DataList is first assigned.
			if( m_DataList == null ) {
				if( m_DataHandle.IsDone == true ) {
					m_DataList = this.m_DataHandle.GetAsset<MissionDataDB>();
					SetUpDummyData();
				}
				// Periodic checks begin only on the frame after setup.
				return;
			}
			SystemDataUpCheck();
		}

		//=========================================================.
		private void SystemDataUpCheck()
		{
			m_SystemCheckTime -= Time.deltaTime;
			// After a check, the timer is reset to the full interval rather than carrying over the
			// overshoot.
			if( m_SystemCheckTime < 0.0f ) {
				m_SystemCheckTime = SYSTEM_CHECK_TIME;
				int i, max;
				IMissionFunction func = new MissionFuncSystem();

				max = m_List.Count;
				for( i = 0; i < max; i++ )
				{
					// システムチェック対象
					if( m_List[i].m_ActionCategory == eXlsMissionSeg.System &&
						m_List[i].m_Rate < m_List[i].m_RateBase )
					{
						// リストアップをチェック
						if( func.CheckUnlock( m_List[i], m_List ) == true ) {
							m_NewCompList.Add( m_List[i].m_KeyManageID );
						}
					}
				}
			}
		}


		/// <summary>
		/// API通信受信通知
		/// </summary>
		public void CallbackApiRecv( Galvitia.MeigewwwParam wwwParam )
		{
			
		}


	}
}
