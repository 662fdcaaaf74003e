/*
 * Tracks the player's missions on the client. Once the mission master asset has loaded and a user
 * ID exists, it fetches the mission log from the server and merges it with the master rows. After
 * that, each Update runs unlock checks, sends state reports and sends completion requests. Unlocks
 * come from two places: the timed System and Chara scans, and CallbackApiRecv, which reacts to
 * matching API responses by calling UnlockAction. Unlocked missions enter m_NewCompList and
 * m_PreCompList, changed ones wait in m_SendSetList, and completed ones wait in m_SendCompList.
 * Set and Complete requests each run one at a time behind their in-flight flags.
 */
using System.Collections.Generic;
using UnityEngine;
using Galvitia;
using SGNFWWWTypes;

namespace Star
{
	/// <summary>
	/// ミッションの更新関係処理担当
	/// </summary>
	public class MissionServerApi : IMissionServerApi
	{
		/// <summary>
		/// Lifecycle of the server object: None before CreateServer and after DestroyServer, Init
		/// while the master asset loads, ComUp while the first GetAll is pending, and Calc once the
		/// list exists. Update and IsAvailable compare steps by their numeric order.
		/// </summary>
		public enum eStep
		{
			None = -1,
			Init,
			ComUp,
			Calc,
			End,
		}

		/// <summary>
		/// Pairs a refresh callback with the key used to register and release it;
		/// EntryRefreshCallback keeps at most one entry per key.
		/// </summary>
		private class RefreshCallInfo
		{
			public RefreshCallback m_Callback;
			public int m_Key;
		}

		/// <summary>
		/// One row of the API-to-mission table: an API path fragment, the segment and action number
		/// passed to UnlockAction, and a selector that picks how CallbackApiRecv handles the
		/// response.
		/// </summary>
		public struct MissionApiLinkParam
		{
			public string m_SearchName;
			public ushort m_CheckSegmentType;
			/// <summary>
			/// UnlockAction compares this against each mission's m_ExtensionScriptID, not against
			/// its action category.
			/// </summary>
			public uint m_ActionNo;
			public int m_ProgramExtension;
			public MissionApiLinkParam(string fapiname, eXlsMissionSeg fsegment, int funckey, int fextno)
			{
				m_SearchName = fapiname;
				m_CheckSegmentType = (ushort)fsegment;
				m_ActionNo = (uint)funckey;
				m_ProgramExtension = fextno;
			}
		}

		/// <summary>
		/// Seconds between the periodic System and Chara unlock scans in SystemDataUpCheck.
		/// </summary>
		private const float SYSTEM_CHECK_TIME = 0.5f;

		private eStep m_Step = eStep.None;

		/// <summary>
		/// Countdown for the System scan; it starts at zero, so the first Calc frame runs the scan
		/// at once.
		/// </summary>
		private float m_SystemCheckTime = 0.0f;
		private bool m_CheckUpSystemMission = false;

		private float m_CharaCheckTime = 0.0f;
		private bool m_CheckUpCharaMission = false;
		

		/// <summary>
		/// Mission entries built from the server log plus master data; GetAllToList rebuilds the
		/// list and RefreshAllToList merges into it.
		/// </summary>
		private List<IMissionPakage> m_List = new List<IMissionPakage>();

		//未取得かつ、進行可能だがジャンプする必要があるものの中で決まったものを使用可能なように色を付けるなどして表示するリスト
		//順次この中から消化していく、アップデートの担当はサーバーApi関係
		private List<long> m_NewCompList = new List<long>();

		//未取得かつ、進行可能なものの一覧
		//モーダル表示事前承認瞬間ランプ表示を認識を担当
		private List<long> m_PreCompList = new List<long>();

		//サーバーに報告要のステータス変更が発生したもの、FManageIDのリスト。
		private List<long> m_SendSetList = new List<long>();

		//サーバーに達成要望書コンプを提出するリスト
		private List<long> m_SendCompList = new List<long>();
		/// <summary>
		/// True while a Set request is in flight. It blocks further Set sends and makes
		/// GetPreCompMission return null, and it is cleared only on an OK response.
		/// </summary>
		private bool m_SendComFlagSet = false;
		/// <summary>
		/// True while a single Complete request is in flight; it is cleared only on an OK response.
		/// </summary>
		private bool m_SendComFlagComp = false;

		//リストアップが発生した際、リアルタイムに数値が上昇したかもしれない、と通知するためのコールバックリスト
		private List<RefreshCallInfo> m_CallbackList = new List<RefreshCallInfo>();

		private ABResourceLoader m_Loader = null;
		private ABResourceObjectHandler m_LoadingHndl = null;
		/// <summary>
		/// Master mission rows; they must exist before packages are created, and Update only
		/// requests the log after they are set.
		/// </summary>
		private MissionDataDB m_DataList = null;

		/// <summary>
		/// Raised by a successful completion; the next Calc update consumes it and re-fetches the
		/// whole log.
		/// </summary>
		private bool m_Refresh = false;


		/// <summary>
		/// Raised when RefreshAllToList finishes; the next Calc update calls every registered
		/// refresh callback once and then lowers it.
		/// </summary>
		private bool m_NewListUpKey = false;

		/// <summary>
		/// CallbackApiRecv checks these rows in order by substring, so "battle_party/set" also
		/// matches "battle_party/set_all" responses; both rows carry the same values, so the
		/// outcome is the same.
		/// </summary>
		private MissionApiLinkParam[] m_ApiDataList = new MissionApiLinkParam[]
		{
			new MissionApiLinkParam("battle_party/set", eXlsMissionSeg.Edit, 0, 0),
			new MissionApiLinkParam("battle_party/set_all", eXlsMissionSeg.Edit, 0, 0),
			new MissionApiLinkParam("character/support/set_all", eXlsMissionSeg.Edit, 1, 0),
			new MissionApiLinkParam("weapon/make", eXlsMissionSeg.Edit, 5, 0),
			new MissionApiLinkParam("weapon/upgrade", eXlsMissionSeg.Edit, 6, 0),
		};


		/// <summary>
		/// サーバー起動時、初期化処理を行っておく
		/// </summary>
		public static IMissionServerApi CreateServer()
		{
			// Reuses the component already on the GameSystem object or adds one, so repeated calls
			// share one instance and its state.
			MissionServerApi sapi = SingletonMonoBehaviour<GameSystem>.Inst.GetComponent<MissionServerApi>();
			if( sapi == null )
			{
				sapi = SingletonMonoBehaviour<GameSystem>.Inst.gameObject.AddComponent<MissionServerApi>();
			}

			sapi._CreateServer();
			return sapi;
		}
		private void _CreateServer()
		{
			// Every response the network queue receives is passed to CallbackApiRecv from here on.
			NetworkQueueManager.SetSystemRecvCallback( this.CallbackApiRecv );
		
			// DestroyServer does not clear the loader, so a later CreateServer reuses it.
			if (m_Loader == null)
			{
				m_Loader = new ABResourceLoader(-1);
			}
			// The load finishes asynchronously; Update polls this handle during the Init step.
			m_LoadingHndl = m_Loader.Load("prefab/missiondata.muast");

			m_Step = eStep.Init;
		}
		public static void DestroyServer()
		{
			MissionServerApi sapi = SingletonMonoBehaviour<GameSystem>.Inst.GetComponent<MissionServerApi>();
			if( sapi != null ) sapi._DestroyServer();
		}
		private void _DestroyServer()
		{
			// Unregistering first stops CallbackApiRecv from unlocking missions while the state is
			// being reset.
			NetworkQueueManager.SetSystemRecvCallback(null);

			if (m_LoadingHndl != null)
			{
				if (m_Loader != null)
				{
					m_Loader.Unload(m_LoadingHndl);
				}
				m_LoadingHndl = null;
			}
			
			m_List.Clear();
			m_NewCompList.Clear();
			m_PreCompList.Clear();

			m_SystemCheckTime = 0.0f;
			m_CheckUpSystemMission = false;

			m_CharaCheckTime = 0.0f;
			m_CheckUpCharaMission = false;

			m_SendSetList.Clear();
			m_SendCompList.Clear();
			m_SendComFlagSet = false;
			m_SendComFlagComp = false;
			m_CallbackList.Clear();

			// With the master data gone and the step back at None, a new CreateServer must reload
			// the asset and fetch the log again.
			m_DataList = null;
			m_Refresh = false;
			m_NewListUpKey = false;
			m_Step = eStep.None;
		}

		public override bool IsAvailable()
		{
			// Mission data only counts as usable once the first GetAll response has been merged
			// and the step has reached Calc.
			if (m_Step < eStep.Calc) return false;
			return true;
		}
		public override List<IMissionPakage> GetMissionList()
		{
			return m_List;
		}
		public override bool IsPreComp()
		{
			// Based on missions not yet handed out by GetPreCompMission, not on m_PreCompList.
			if (m_NewCompList.Count == 0) return false;
			return true;
		}
		public override int GetPreCompNum()
		{
			// Counts unlocked missions that are not yet completed, whether or not they have been
			// shown.
			return m_PreCompList.Count;
		}
		public override bool IsListUp()
		{
			if (m_Step < eStep.Calc) return false;
			return true;
		}

		//ステートが変更され、達成報告を送らなければならない場合、設定しておく
		private void CheckSendStateEntry(long fmanageid)
		{
			// Adds the ID only when it is not already queued, so one Set batch carries each
			// mission once however often its state changes before sending.
			int index = 0;
			bool entry = false;
			for (index = 0; index < m_SendSetList.Count; index++)
			{
				if (m_SendSetList[index] == fmanageid)
				{
					entry = true;
					break;
				}
			}
			if (!entry)
			{
				m_SendSetList.Add(fmanageid);
			}
		}

		/// <summary>
		/// 現在完了済みかつ、引数で引いているマスクが機能している場合にのみ取得できるリストを返す
		/// </summary>
		public override IMissionPakage GetPreCompMission(PopupMaskFunc fmask)
		{
			// Walks m_NewCompList in order and returns the first mission whose popup timing the
			// mask allows; IDs with inactive timing stay queued for a later call. The chosen
			// mission moves to PreView, is queued for a Set report and leaves m_NewCompList while
			// staying in m_PreCompList. Returns null while a Set request is in flight or when
			// nothing qualifies.
			IMissionPakage ret = null;

			if (m_SendComFlagSet == false)
			{
				for (int index = 0; index < m_NewCompList.Count; index++)
				{
					long manageid = m_NewCompList[index];
							
					for (int list = 0; list < m_List.Count; list++)
					{
						if (m_List[list].m_KeyManageID == manageid && fmask.IsPopUpActive(m_List[list].m_PopupTimingNo))
						{
							ret = m_List[list];
							ret.m_State = eMissionState.PreView;

							CheckSendStateEntry(manageid);
							break;
						}
					}
					if (ret != null)
					{
						// Removing inside the loop works only because the loop breaks right after.
						m_NewCompList.RemoveAt(index);
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// ミッションの条件を満たすアクションが行われた際の処理
		/// </summary>
		public override void UnlockAction(eXlsMissionSeg fcategory, int factionno)
		{
			int index, all;
			IMissionFunction fcheck = null;

			// Picks the checker for the category; any other category leaves fcheck null and the
			// call does nothing.
			switch (fcategory)
			{
				case eXlsMissionSeg.System: fcheck = new MissionFuncSystem(); break;
				case eXlsMissionSeg.Battle: fcheck = new MissionFuncBattle(); break;
				case eXlsMissionSeg.Town: fcheck = new MissionFuncTown(); break;
				case eXlsMissionSeg.Room: fcheck = new MissionFuncRoom(); break;
				case eXlsMissionSeg.Edit: fcheck = new MissionFuncEdit(); break;
				case eXlsMissionSeg.Chara: fcheck = new MissionFuncChara(); break;
			}
			
			if (fcheck != null)
			{
				for (all = m_List.Count, index = 0; index < all; index++)
				{
					// Only missions still in the Non state whose category and extension script ID
					// match the action are checked; unlocked, viewed or completed ones are
					// skipped.
					if ((m_List[index].m_ActionCategory == fcategory) &&
						(m_List[index].m_ExtensionScriptID == factionno) &&
						(m_List[index].m_State == eMissionState.Non)
						)
					{
						// A mission that passes moves to PreComp and enters both pending lists.
						if (fcheck.CheckUnlock(m_List[index], m_List))
						{
							m_List[index].m_State = eMissionState.PreComp;
							m_NewCompList.Add(m_List[index].m_KeyManageID);
							m_PreCompList.Add(m_List[index].m_KeyManageID);
						}
						// The mission is queued for a Set report whether or not it unlocked.
						CheckSendStateEntry(m_List[index].m_KeyManageID);
					}
				}
			}
		}

		private void UpdateFixLogList(IMissionPakage pelement)
		{
			// Copies the master row whose ID matches the mission's list-up ID; with no master data
			// or no matching row, the entry keeps its current values. It also restores the pending
			// lists from the server state: PreComp enters both lists, and PreView enters only
			// m_PreCompList.
			MissionDataDB mdb = m_DataList;
			if (mdb == null) return;

			for (int index = 0; index < mdb.m_Params.Length; index++)
			{
				if (pelement.m_ListUpID == mdb.m_Params[index].m_ID)
				{
					pelement.m_ActionCategory = (eXlsMissionSeg)mdb.m_Params[index].m_ActionNo;
					pelement.m_ExtensionScriptID = mdb.m_Params[index].m_ExtentionScriptID;

					pelement.m_TargetMessage = mdb.m_Params[index].m_TargetMessage;

					pelement.m_PopupTimingNo = mdb.m_Params[index].m_PopupTiming;

					switch (mdb.m_Params[index].m_Category)
					{
						case (int)eXlsMissionCategory.Days: pelement.m_Type = eMissionCategory.Day; break;
						case (int)eXlsMissionCategory.Week: pelement.m_Type = eMissionCategory.Week; break;
						case (int)eXlsMissionCategory.Unlock: pelement.m_Type = eMissionCategory.Unlock; break;
						case (int)eXlsMissionCategory.Event: pelement.m_Type = eMissionCategory.Event; break;
						// CharaUp master rows are shown under the Unlock category; category values
						// outside this switch leave m_Type unchanged.
						case (int)eXlsMissionCategory.CharaUp: pelement.m_Type = eMissionCategory.Unlock; break;
					}


					switch (pelement.m_State)
					{
						case eMissionState.Non:
							break;
						case eMissionState.PreComp:
							m_NewCompList.Add(pelement.m_KeyManageID);
							m_PreCompList.Add(pelement.m_KeyManageID);
							break;
						case eMissionState.PreView:
							m_PreCompList.Add(pelement.m_KeyManageID);
							break;
						default:
							break;
					}

					break;
				}
			}
		}

		/// <summary>
		/// ミッションを完了させます
		/// </summary>
		public override void CompleteMission(long fcompmanageid)
		{
			// Only the first entry with the ID is completed. Its ID leaves both pending lists and
			// is appended to m_SendCompList with no duplicate check, so calling this twice queues
			// two Complete requests.
			for (int index = 0, all = m_List.Count; index < all; index++)
			{
				if (m_List[index].m_KeyManageID == fcompmanageid)
				{
					m_List[index].m_State = eMissionState.Comp;

					//完了済みになったので、そのぶんはリストの中から破棄していく
					int list = 0;
					for (list = 0; list < m_PreCompList.Count; list++)
					{
						if (m_PreCompList[list] == m_List[index].m_KeyManageID)
						{
							m_PreCompList.RemoveAt(list);
							break;
						}
					}

					for (list = 0; list < m_NewCompList.Count; list++)
					{
						if (m_NewCompList[list] == m_List[index].m_KeyManageID)
						{
							m_NewCompList.RemoveAt(list);
							break;
						}
					}

					//サーバーに対し完了報告を送信しておく
					m_SendCompList.Add(m_List[index].m_KeyManageID);
					
					break;
				}
			}
		}

		private void UpMissionLogElement(IMissionPakage pelement, WWWTypes.PlayerMissionLog plog)
		{
			// Writing m_ListUpID also clears the -1 deletion mark that RefreshAllToList sets on
			// every entry before merging.
			pelement.m_ListUpID = plog.missionID;
			pelement.m_KeyManageID = plog.managedMissionId;
			pelement.m_SubCodeID = plog.subCode;

			pelement.m_State = eMissionState.Non;
			switch ((int)plog.state)
			{
				case (int)eMissionState.Non: pelement.m_State = eMissionState.Non; break;
				case (int)eMissionState.PreComp: pelement.m_State = eMissionState.PreComp; break;
				case (int)eMissionState.PreView: pelement.m_State = eMissionState.PreView; break;	//この状態はない。
				default: pelement.m_State = eMissionState.Comp; break;					//想定外なので、安全なコンプ状態に寄せておく
			}
			
			if (plog.reward != null)
			{
				if (plog.reward.Length > 0)
				{
					// Only the first reward entry is used. A reward type outside this switch
					// leaves m_RewardCategory as it was, while the number and count are still
					// copied. A null or empty reward array leaves all three unchanged.
					switch ((eXlsMissionRewardType)plog.reward[0].RewardType)
					{
						case eXlsMissionRewardType.None:		pelement.m_RewardCategory = eMissionRewardCategory.Non;								break;
						case eXlsMissionRewardType.Money:		pelement.m_RewardCategory = eMissionRewardCategory.Money;							break;
						case eXlsMissionRewardType.Item:		pelement.m_RewardCategory = eMissionRewardCategory.Item;							break;
						case eXlsMissionRewardType.KRRPoint:	pelement.m_RewardCategory = eMissionRewardCategory.KRRPoint;						break;
						case eXlsMissionRewardType.Stamina:		pelement.m_RewardCategory = eMissionRewardCategory.Stamina;							break;
						case eXlsMissionRewardType.Friendship:	pelement.m_RewardCategory = eMissionRewardCategory.Friendship;						break;
						case eXlsMissionRewardType.LimitedGem:	pelement.m_RewardCategory = eMissionRewardCategory.Gem;								break;
					}
					pelement.m_RewardNo = plog.reward[0].RewardNo;
					pelement.m_RewardNum = plog.reward[0].RewardNum;
				}
			}

			pelement.m_Rate = plog.rate;
			pelement.m_RateBase = plog.rateMax;

			//制限時間の設定
			pelement.m_LimitTime = plog.limitTime;
		}

		//Rateベースの拡張クラスを生成する
		private IMissionPakage CreateMissionPakage(int fobjid)
		{
			// Returns null only when the master data is missing. A known ID whose action is Chara
			// gets MissionPakageChara; any other action, or an ID with no master row, gets the
			// base package.
			MissionDataDB mdb = m_DataList;
			if (mdb == null)
			{
				return null;
			}

			IMissionPakage ret = null;
			
			for (int index = 0; index < mdb.m_Params.Length; index++)
			{
				if (fobjid == mdb.m_Params[index].m_ID)
				{
					switch ((eXlsMissionSeg)mdb.m_Params[index].m_ActionNo)
					{
						case eXlsMissionSeg.System:
						case eXlsMissionSeg.Battle:
						case eXlsMissionSeg.Room:
						case eXlsMissionSeg.Edit:
							ret = new IMissionPakage();
							break;
						case eXlsMissionSeg.Chara:
							ret = new MissionPakageChara();
							break;
						default:
							break;
					}
					break;
				}
			}

			if (ret == null)
			{
				ret = new IMissionPakage();
			}

			return ret;
		}

		//API経由で来たデータをまるっと登録しなおす
		private void GetAllToList(WWWTypes.PlayerMissionLog[] ptbl)
		{
			// Replaces the list completely; the pending lists are not cleared here, and
			// UpdateFixLogList adds PreComp and PreView entries to them.
			m_List.Clear();

			for (int index = 0, all = ptbl.Length; index < all; index++)
			{
				IMissionPakage ip = CreateMissionPakage(ptbl[index].missionID);

				UpMissionLogElement(ip, ptbl[index]);
				UpdateFixLogList(ip);

				m_List.Add(ip);
			}
		}

		//API経由で来たデータをまるっと登録しなおす
		private void RefreshAllToList(WWWTypes.PlayerMissionLog[] ptbl)
		{
			// Merges a new log into the existing list, keyed by managed mission ID. Example: with
			// entries A and B and a log of B and C, A stays marked -1, B is updated in place, C is
			// created, and the final sweep removes A along with its pending-list IDs. Updated
			// entries skip UpdateFixLogList, so their master fields and pending-list membership
			// stay as they were.
			m_NewListUpKey = false;

			//削除フラグをたてておく
			int index = 0, all = 0;
			all = m_List.Count;
			for (index = 0; index < all; index++)
			{
				m_List[index].m_ListUpID = -1;
			}
			
			for (all = ptbl.Length, index = 0; index < all; index++)
			{
				// The count is re-read for each log row, so entries added for earlier rows can
				// match later rows with the same ID.
				int count = m_List.Count;
				bool match = false;
				for (int list = 0; list < count; list++)
				{
					if (m_List[list].m_KeyManageID == ptbl[index].managedMissionId)
					{
						UpMissionLogElement(m_List[list], ptbl[index]);
						match = true;
						break;
					}
				}
				if (!match)
				{
					IMissionPakage ip = CreateMissionPakage(ptbl[index].missionID);
					UpMissionLogElement(ip, ptbl[index]);
					UpdateFixLogList(ip);
					m_List.Add(ip);
				}
			}

			all = m_List.Count;
			// The index only advances when nothing is removed, because RemoveAt shifts the next
			// entry into the current slot.
			for (int index2 = 0; index2 < all;)
			{
				if (m_List[index2].m_ListUpID <= -1)
				{
					long removeid = m_List[index2].m_KeyManageID;
					m_NewCompList.RemoveAll(id => id == removeid);
					m_PreCompList.RemoveAll(id => id == removeid);
					m_List.RemoveAt(index2);
					all = m_List.Count;
				}
				else
				{
					index2++;
				}
			}

			// Tells Update to notify the refresh callbacks on the next Calc frame.
			m_NewListUpKey = true;
		}

		public void GetMissionLogList()
		{
			// Initial fetch of the log; its callback advances the step from ComUp to Calc.
			MeigewwwParam wwwApi = MISSIONRequest.GetAll(CommonGetAllCallback);

			NetworkQueueManager.Request(wwwApi);
		}
		public void CommonGetAllCallback(MeigewwwParam pparam)
		{
			// Only a non-null result is processed; otherwise the list and the step stay unchanged
			// and the server remains in ComUp.
			var result = ResponseCommon.Func<CommonResponseTypes.CommonResponse>(pparam, ResponseCommon.DialogType.Retry);
			if (result != null)
			{
				string responseStr = pparam.GetResponseJson();
				MISSIONResponseTypes.GetAll data = Newtonsoft.Json.JsonConvert.DeserializeObject<MISSIONResponseTypes.GetAll>(responseStr);

				GetAllToList(data.missionLogs);
				// Moves ComUp to Calc, which starts the per-frame checks and sending in Update.
				m_Step++;
			}
		}

		public void RefreshMissionLogList()
		{
			// Sends the same GetAll request as the initial fetch, but the response is merged
			// rather than rebuilt and the step does not change.
			MeigewwwParam wwwApi = MISSIONRequest.GetAll(CommonRefreshCallback);

			NetworkQueueManager.Request(wwwApi);
		}

		public void CommonRefreshCallback(MeigewwwParam pparam)
		{
			var result = ResponseCommon.Func<CommonResponseTypes.CommonResponse>(pparam, ResponseCommon.DialogType.Retry);
			if (result != null)
			{
				string responseStr = pparam.GetResponseJson();
				MISSIONResponseTypes.GetAll data = Newtonsoft.Json.JsonConvert.DeserializeObject<MISSIONResponseTypes.GetAll>(responseStr);

				RefreshAllToList(data.missionLogs);
			}
		}

		//条件を満たしたので、サーバーに報告を上げる
		public void SendMissionSetList()
		{
			int index, all;

			// The flag stays set until CommonSetCallback sees an OK result.
			m_SendComFlagSet = true;

			// The array has one slot per queued ID; an ID with no matching mission leaves its slot
			// null.
			WWWTypes.PlayerMissionLog[] req = new WWWTypes.PlayerMissionLog[m_SendSetList.Count];

			for (index = 0; index < m_SendSetList.Count; index++)
			{
				for (all = 0; all < m_List.Count; all++)
				{
					if( m_List[ all ].m_KeyManageID == m_SendSetList[ index ] )
					{
						req[index] = new WWWTypes.PlayerMissionLog();
						req[index].managedMissionId = m_List[ all ].m_KeyManageID;
						req[index].missionID = (int)m_List[ all ].m_ListUpID;
						req[index].rate = m_List[ all ].m_Rate;
						req[index].rateMax = m_List[ all ].m_RateBase;
						req[index].state = (int)m_List[ all ].m_State;
						req[index].reward = null;
						req[index].limitTime = m_List[all].m_LimitTime;
						break;
					}
				}
			}

			// The queue is cleared before the response arrives, so IDs queued afterwards go into
			// the next Set request.
			m_SendSetList.Clear();

			MeigewwwParam wwwApi = MISSIONRequest.Set(req, CommonSetCallback);
			NetworkQueueManager.Request(wwwApi);
		}
		public void CommonSetCallback(MeigewwwParam pparam)
		{
			var result = ResponseCommon.Func<CommonResponseTypes.CommonResponse>(pparam, ResponseCommon.DialogType.Retry);
			if (result != null)
			{
				if (result.GetResult() == SGNFWWWTypes.CommonResponseTypes.eResult.OK)
				{
					m_SendComFlagSet = false;
				}
			}
		}

		public void SendMissionCompList()
		{
			// Sends only the oldest queued ID; Update sends the next one once this request
			// succeeds and the flag is cleared.
			m_SendComFlagComp = true;
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			MeigewwwParam wwwApi = MISSIONRequest.Complete(m_SendCompList[0], CommonCompCallback);
			m_SendCompList.RemoveAt(0);

			NetworkQueueManager.Request(wwwApi);
		}
		public void CommonCompCallback(MeigewwwParam pparam)
		{
			// The connecting icon opened in SendMissionCompList closes before the result is
			// checked, so it also closes on failure.
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
			var result = ResponseCommon.Func<CommonResponseTypes.CommonResponse>(pparam, ResponseCommon.DialogType.Retry);
			if (result != null)
			{
				if (result.GetResult() == SGNFWWWTypes.CommonResponseTypes.eResult.OK)
				{
					string responseStr = pparam.GetResponseJson();
					MISSIONResponseTypes.Complete data = Newtonsoft.Json.JsonConvert.DeserializeObject<MISSIONResponseTypes.Complete>(responseStr);

					// Applies the returned player data to the local user data.
					APIUtility.wwwToUserData(data.player, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData);
					//プレゼントの所持件数を更新しておく
					SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.NoticePresentCount = data.presents.Length;

					m_SendComFlagComp = false;

					// The next Calc frame re-fetches the log and merges the server's state for the
					// completed mission.
					m_Refresh = true;
				}
			}
		}

		/// <summary>
		/// サーバーapi更新
		/// </summary>
		public void Update()
		{
			// The loader is pumped every frame, whatever the step.
			if (m_Loader != null) m_Loader.Update();

			switch (m_Step)
			{
				case eStep.Init:
					// On a load error the handle is retried and polled again on later frames.
					if (m_LoadingHndl != null && m_LoadingHndl.IsDone() == true)
					{
						if (m_LoadingHndl.IsError() == true)
						{
							m_LoadingHndl.Retry();
						}
						else
						{
							m_DataList = m_LoadingHndl.FindObj("MissionData") as MissionDataDB;
							m_Loader.Unload(m_LoadingHndl);
							m_LoadingHndl = null;
						}
					}

					if (m_DataList != null)
					{
						// Waits for a user ID other than -1 before asking for the log; the step
						// moves to ComUp before the request is issued.
						if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ID != -1)
						{
							m_Step++;
							GetMissionLogList();
						}
					}
					break;
				case eStep.Calc:
					//最新のいずれか一つが完了するまでこのループは動かさない。
					if (m_Refresh)
					{
						m_Refresh = false;
						RefreshMissionLogList();
					}
					
					//新しいミッションリストになったので、すべて報告しなおす
					if (m_NewListUpKey == true)
					{
						for (int index = 0; index < m_CallbackList.Count; index++)
						{
							m_CallbackList[index].m_Callback();
						}
						m_NewListUpKey = false;
					}

					// Runs the periodic scans before sending, so IDs they queue can go out in the
					// same frame.
					SystemDataUpCheck();

					if (m_SendSetList.Count != 0)
					{
						if (m_SendComFlagSet == false)
						{
							SendMissionSetList();
						}
					}

					if (m_SendCompList.Count != 0)
					{
						if (m_SendComFlagComp == false)
						{
							SendMissionCompList();
						}
					}
					break;
			}
		}

		private void SystemDataUpCheck()
		{
			// Each timer counts down by frame time; at 0.5 seconds, a game running at 60 fps runs
			// each scan about every 30 frames.
			m_SystemCheckTime -= Time.deltaTime;

			if (m_SystemCheckTime < 0.0f || m_CheckUpSystemMission == true)
			{
				m_SystemCheckTime = SYSTEM_CHECK_TIME;
				m_CheckUpSystemMission = false;

				int index, all;

				IMissionFunction fcheck = new MissionFuncSystem();

				// Unlocks here add to m_SendSetList directly; the state change away from Non keeps
				// this scan from adding the same mission again.
				for (all = m_List.Count, index = 0; index < all; index++)
				{
					if (((int)m_List[index].m_ActionCategory == (int)eXlsMissionSeg.System) &&
						 (m_List[index].m_State == eMissionState.Non))
					{
						if (fcheck.CheckUnlock(m_List[index], m_List))
						{
							m_List[index].m_State = eMissionState.PreComp;
							m_NewCompList.Add(m_List[index].m_KeyManageID);
							m_PreCompList.Add(m_List[index].m_KeyManageID);
							m_SendSetList.Add(m_List[index].m_KeyManageID);
						}
					}
				}
			}

			m_CharaCheckTime -= Time.deltaTime;
			
			if (m_CharaCheckTime < 0.0f || m_CheckUpCharaMission == true)
			{
				// The Chara scan has its own timer and flag but follows the same steps.
				m_CharaCheckTime = SYSTEM_CHECK_TIME;
				m_CheckUpCharaMission = false;

				int index, all;

				IMissionFunction fcheck = new MissionFuncChara();

				for (all = m_List.Count, index = 0; index < all; index++)
				{
					if ((m_List[index].m_ActionCategory == eXlsMissionSeg.Chara) &&
						 (m_List[index].m_State == eMissionState.Non))
					{
						if (fcheck.CheckUnlock(m_List[index], m_List))
						{
							m_List[index].m_State = eMissionState.PreComp;
							m_NewCompList.Add(m_List[index].m_KeyManageID);
							m_PreCompList.Add(m_List[index].m_KeyManageID);
							m_SendSetList.Add(m_List[index].m_KeyManageID);
						}
					}
				}
			}
		}

		public void CallbackApiRecv(Galvitia.MeigewwwParam wwwParam)
		{
			// Takes the first table row whose search name occurs anywhere in the response's API
			// path; later rows are not tried.
			for (int index = m_ApiDataList.Length, all = 0; all < index; all++)
			{
				if (wwwParam.GetAPI().IndexOf(m_ApiDataList[all].m_SearchName) >= 0)
				{
					switch (m_ApiDataList[all].m_ProgramExtension)
					{
						case 0:
							{
								// Selector 0 unlocks only when the response parses and reports OK.
								var result = ResponseCommon.Func<SGNFWWWTypes.CommonResponseTypes.CommonResponse>(wwwParam, ResponseCommon.DialogType.None);
								if (result != null && result.GetResult() == SGNFWWWTypes.CommonResponseTypes.eResult.OK)
								{
									UnlockAction((eXlsMissionSeg)m_ApiDataList[all].m_CheckSegmentType, (int)m_ApiDataList[all].m_ActionNo);
								}
							}
							break;
						case 1:
							// Selector 1 passes the row by reference to BattleExtensionCheck,
							// which decides from the parameters carried by wwwParam.
							BattleExtensionCheck(wwwParam, ref m_ApiDataList[all]);
							break;
					}
					break;
				}	
			}
		}

		/// <summary>
		/// Unlocks unless a disqualifying parameter is found: an int "state" other than 2, or a
		/// string "killedEnemies" of two characters or fewer. Parameters with other names or value
		/// types are ignored, so an empty parameter set unlocks.
		/// </summary>
		private void BattleExtensionCheck(Galvitia.MeigewwwParam wwwParam, ref MissionApiLinkParam pdb)
		{
			int index, all;

			all = wwwParam.GetParameterNum();

			Galvitia.MeigewwwParam.Parameter getdata;

			bool uplock = true;

			for (index = 0; index < all; index++)
			{
				wwwParam.GetParameter(out getdata, index);

				if (getdata.paramName != null)
				{
					if (getdata.paramName == "state")
					{
						if (getdata.value.GetType() == typeof(int))
						{
							if (System.Convert.ToInt32(getdata.value) != 2)
							{
								uplock = false;
								break;
							}
						}
					}
					else if (getdata.paramName == "killedEnemies")
					{
						if (getdata.value.GetType() == typeof(string))
						{
							if (getdata.value != null)
							{
								string stabuf = System.Convert.ToString(getdata.value);
								if (stabuf.Length <= 2)
								{
									uplock = false;
									break;
								}
							}
						}
					}
				}
			}

			if (uplock)
			{
				UnlockAction((eXlsMissionSeg)pdb.m_CheckSegmentType, (int)pdb.m_ActionNo);
			}
		}

		/// <summary>
		/// リストアップされた際に呼び出しを行う
		/// </summary>
		public override void EntryRefreshCallback(RefreshCallback pcallback, int fkeyid)
		{
			// Registration is keyed: a second call with an existing key is ignored and the first
			// callback is kept.
			bool entry = false;
			for (int index = 0; index < m_CallbackList.Count; index++)
			{
				if (m_CallbackList[index].m_Key == fkeyid)
				{
					entry = true;
					break;
				}
			}
			if (!entry)
			{
				RefreshCallInfo cinfo = new RefreshCallInfo();
				cinfo.m_Callback = pcallback;
				cinfo.m_Key = fkeyid;
				m_CallbackList.Add(cinfo);
			}
		}
		/// <summary>
		/// リストアップされた際の呼び出しを解除する
		/// </summary>
		public override void ReleaseRefreshCallback(int fkeyid)
		{
			// Removes only the first entry with the key; an unknown key does nothing.
			for (int index = 0; index < m_CallbackList.Count; index++)
			{
				if (m_CallbackList[index].m_Key == fkeyid)
				{
					m_CallbackList.RemoveAt(index);
					break;
				}
			}
		}

		public override void RebuildMissionList()
		{
			//リビルドを行う
			MeigewwwParam wwwApi = MISSIONRequest.Refresh(CommonMissionRefresh);

			// The handler CommonMissionRefresh has an empty body, so this request leaves the local
			// list unchanged.
			NetworkQueueManager.Request(wwwApi);
		}
		public void CommonMissionRefresh(MeigewwwParam pparam)
		{
		}
	}
}
