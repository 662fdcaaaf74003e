/*
 * Owns the edit scene's state machine and the data its states share. Start enters Init,
 * ChangeState turns each eState value into a new state object, and states return eState or eStep
 * values to pick the next one. The character list child scene is reused across states through
 * CharaListUI and unloaded only in Destroy. IsCompleteDestroy holds until that unload finishes.
 * Party changes are applied locally first and snapshotted by SavePartyData.
 * Request_BattlePartySetAll sends them all at once, and its response compares weapons with the
 * snapshot to unlock the equip mission.
 */
using System.Collections.Generic;
using UnityEngine;
using Galvitia;
using WWWTypes;

namespace Star
{
	/// <summary>
	/// 編成シーンメインクラス.
	/// </summary>
	public class EditMain : GameStateMain
	{
		/// <summary>
		/// ステート.
		/// </summary>
		public enum eState
		{
			Init = 0,
			EditTop,
			PartyEdit,
			PartyEditCharaList,
			PartyEditWeaponList,
			SupportPartyEdit,
			SupportPartyEditCharaList,
			EquipSwap,
			CharaListUpgrade,
			CharaListPiece,
			UpgradeResult,
			CharaListLimit,
			LimitBreak,
			LimitBreakResult,
			CharaListEvolution,
			Evolution,
			EvolutionResult,
			CharaListView,
			Final = int.MaxValue - 1,
		}

		/// <summary>
		/// 各ステートが戻り値に使う別名.
		/// </summary>
		public enum eStep
		{
			/// <summary>
			/// Each alias has the same number as its eState, so returning either builds the same
			/// state. For example, Edit_Upgrade equals CharaListPiece and yields EditState_Upgrade.
			/// </summary>
			Edit_Top = eState.EditTop,
			PartyEditBase = eState.PartyEdit,
			SupportEdit_MemberChara = eState.SupportPartyEditCharaList,
			Edit_CharaDetail = eState.CharaListUpgrade,
			Edit_Upgrade = eState.CharaListPiece,
			Edit_UpgradeResult = eState.UpgradeResult,
			Destroy = eState.Final,
		}

		/// <summary>
		/// 合成演出の種類. MixEffectScenesの順.
		/// </summary>
		public enum eMixMode
		{
			Upgrade,
			Evolution,
		}

		/// <summary>
		/// 強化, 限界突破, 進化の結果の共通部.
		/// </summary>
		public class EditAdditiveSceneResultData
		{
			/// <summary>
			/// Managed ID of the character the result belongs to.
			/// </summary>
			public long m_CharaMngID;
		}

		public class UpgradeResultData : EditAdditiveSceneResultData
		{
			public int m_SuccessType;
			public int m_BeforeLv;
			public long m_BeforeExp;
			public int m_AfterLv;
			public long m_AfterExp;
		}

		public class LimitBreakResultData : EditAdditiveSceneResultData
		{
			/// <summary>
			/// Values from before the limit break, read before the response is written into user
			/// data.
			/// </summary>
			public int m_BeforeLimitBreak;
			public int m_BeforeMaxLv;
		}

		public class EvolutionResultData : EditAdditiveSceneResultData
		{
			public int m_SrcCharaID;
			public int m_DestCharaID;
		}

		[SerializeField]
		private MixEffectScene[] m_MixEffectScenes;

		public MixEffectScene[] MixEffectScenes { get { return m_MixEffectScenes; } }

		/// <summary>
		/// Set by the list states once the child scene UI is found. A non-null value means the list
		/// scene is loaded and is reused instead of loaded again.
		/// </summary>
		public Star.UI.Edit.CharaListUI CharaListUI { get; set; }

		/// <summary>
		/// 編成トップのスクロール位置. 戻ってきたときに復元する.
		/// </summary>
		public float ScrollValue { get; set; }

		public UpgradeResultData UpgradeResult { get; set; }
		public LimitBreakResultData LimitBreakResult { get; set; }
		public EvolutionResultData EvolutionResult { get; set; }

		/// <summary>
		/// Kept from the request until a successful response; a null or failed response never
		/// invokes it.
		/// </summary>
		private System.Action m_OnResultPartySetAllCallBack;

		private void Start()
		{
			SetNextState((int)eState.Init);
		}

		private void OnDestroy()
		{
			CharaListUI = null;
		}

		protected override void Update()
		{
			base.Update();
		}

		public override GameStateBase ChangeState(int stateID)
		{
			// Every case creates a new state object, so data that must survive between states
			// lives on this class, not in the states.
			switch ((eState)m_NextStateID)
			{
				case eState.Init:						return new EditState_Init(this);
				case eState.EditTop:					return new EditState_EditTop(this);
				case eState.PartyEdit:					return new EditState_PartyEdit(this);
				case eState.PartyEditCharaList:			return new EditState_CharaListPartyEdit(this);
				case eState.PartyEditWeaponList:		return new EditState_WeaponListPartyEdit(this);
				case eState.SupportPartyEdit:			return new EditState_SupportEdit(this);
				case eState.SupportPartyEditCharaList:	return new EditState_CharaListSupportEdit(this);
				case eState.EquipSwap:					return new EditState_EquipSwap(this);
				case eState.CharaListUpgrade:			return new EditState_CharaListUpgrade(this);
				case eState.CharaListPiece:				return new EditState_Upgrade(this);
				case eState.UpgradeResult:				return new EditState_UpgradeResult(this);
				case eState.CharaListLimit:				return new EditState_CharaListLimitBreak(this);
				case eState.LimitBreak:					return new EditState_LimitBreak(this);
				case eState.LimitBreakResult:			return new EditState_LimitBreakResult(this);
				case eState.CharaListEvolution:			return new EditState_CharaListEvolution(this);
				case eState.Evolution:					return new EditState_Evolution(this);
				case eState.EvolutionResult:			return new EditState_EvolutionResult(this);
				case eState.CharaListView:				return new EditState_CharaListView(this);
				case eState.Final:						return new CommonState_Final(this);
			}

			return null;
		}

		public override void Destroy()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Close(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.UnloadCueSheet(eSoundCueSheetDB.Mix);

			// キャラ一覧は使い回しているので最後に破棄する.
			if (CharaListUI != null)
			{
				SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SceneDefine.eChildSceneID.CharaListUI);
			}
		}

		public override bool IsCompleteDestroy()
		{
			// Done at once when the list was never loaded; otherwise waits for the child scene
			// unload started in Destroy.
			if (CharaListUI != null && !SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.CharaListUI))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 編成前のパーティを保存する.
		/// </summary>
		public void SavePartyData()
		{
			GameGlobalParameter globalParam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			// Replaces any earlier snapshot. Each party is stored as the result of Copy.DeepCopy,
			// and the response handler compares these snapshots with the live parties.
			globalParam.SavedPartyData = new List<UserBattlePartyData>();
			List<UserBattlePartyData> parties = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas;
			for (int i = 0; i < parties.Count; i++)
			{
				globalParam.SavedPartyData.Add((UserBattlePartyData)Copy.DeepCopy(parties[i]));
			}
		}

		/// <summary>
		/// パーティ編成情報の送信.
		/// </summary>
		public void Request_BattlePartySetAll(System.Action callback)
		{
			m_OnResultPartySetAllCallBack = callback;

			List<UserBattlePartyData> parties = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas;
			PlayerRequestTypes.Battlepartysetall param = new PlayerRequestTypes.Battlepartysetall();
			// One entry per party in list order. Each entry carries character and weapon IDs for
			// every slot, with index m pairing member m and weapon m; a party with 5 slots gets
			// two arrays of length 5.
			param.battlePartyMembers = new PlayerBattlePartyMember[parties.Count];
			for (int i = 0; i < parties.Count; i++)
			{
				UserBattlePartyData partyData = parties[i];
				int memberCount = partyData.GetSlotNum();
				param.battlePartyMembers[i] = new PlayerBattlePartyMember();
				param.battlePartyMembers[i].managedBattlePartyId = partyData.MngID;
				param.battlePartyMembers[i].managedCharacterIds = new long[memberCount];
				param.battlePartyMembers[i].managedWeaponIds = new long[memberCount];
				for (int m = 0; m < memberCount; m++)
				{
					param.battlePartyMembers[i].managedCharacterIds[m] = partyData.GetMemberAt(m);
					param.battlePartyMembers[i].managedWeaponIds[m] = partyData.GetWeaponAt(m);
				}
			}

			// The request is queued, and its result arrives in Request_BattlePartySetAll_CallBack.
			MeigewwwParam wwwParam = PlayerRequest.Battlepartysetall(param, Request_BattlePartySetAll_CallBack);
			NetworkQueueManager.Request(wwwParam);

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}

		private void Request_BattlePartySetAll_CallBack(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Battlepartysetall response = PlayerResponse.Battlepartysetall(wwwParam, ResponseCommon.DialogType.None, null);
			// A null response returns without calling the stored callback.
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode result = response.GetResult();
			if (result != WWWTypes.ResultCode.SUCCESS)
			{
				// On an error result only the window is shown; the callback is not called and
				// IsDirtyPartyEdit stays as it was.
				APIUtility.ShowErrorWindowOk(result.ToMessageString());
				return;
			}

			GameGlobalParameter globalParam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			// Cleared only after the server accepted the parties.
			globalParam.IsDirtyPartyEdit = false;

			// 武器が変わっていたら装備ミッション.
			if (globalParam.SavedPartyData != null)
			{
				// Finds each snapshot's party by managed ID and skips parties no longer present.
				// The first changed weapon set unlocks the mission once and ends the loop.
				for (int i = 0; i < globalParam.SavedPartyData.Count; i++)
				{
					UserBattlePartyData partyData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserBattlePartyData(globalParam.SavedPartyData[i].MngID);
					if (partyData != null && !EqualWeapons(globalParam.SavedPartyData[i].WeaponMngIDs, partyData.WeaponMngIDs))
					{
						MissionManager.UnlockAction(eXlsMissionSeg.Edit, eXlsMissionEditFuncType.WeaponEquipment);
						break;
					}
				}
			}

			m_OnResultPartySetAllCallBack.Call();
		}

		/// <summary>
		/// Compares element by element over the length of a, so b must be at least that long; extra
		/// entries in b are ignored. For {1,2} against {1,3} it returns false at index 1.
		/// </summary>
		private static bool EqualWeapons(long[] a, long[] b)
		{
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
