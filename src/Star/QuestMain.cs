/*
 * Runs the quest screen as a state machine. Start requests STATE_INIT, and ChangeState turns each
 * requested ID into a QuestState subclass, with STATE_END handled by CommonState_Final. This owner
 * holds the objects and flags that the states share, such as MasterUI, CharaListUI and
 * m_ForceChapterOpenAnim, and the background and filter helpers they call. Party edits are
 * bracketed by SavePartyData and RevertPartyData. Request_BattlePartySetAll checks party costs,
 * sends every party to the server, and reports back through one stored callback. Destroy closes
 * the background, may reroute a battle transit through a pre-battle ADV, and starts unloading
 * MasterDisplayUI, which IsCompleteDestroy then waits on.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Galvitia;
using WWWTypes;
using WWWCommon;

namespace Star
{
    /// <summary>
    /// クエストメインクラス.
    /// </summary>
    public class QuestMain : GameStateMain
    {
        // ステート.
        public const int STATE_INIT = 0;
        /// <summary>
        /// ChangeState maps each of these IDs to its state object. The shown states return one of
        /// them from OnStateUpdate to move on, and -1 to stay in the current state.
        /// </summary>
        public const int STATE_QUEST_CATEGORY_SELECT = 1;
        public const int STATE_QUEST_GROUP_SELECT = 2;
        public const int STATE_QUEST_CHAPTER_SELECT = 3;
        public const int STATE_QUEST_SELECT = 4;
        public const int STATE_QUEST_CONFIRM = 5;
        public const int STATE_QUEST_CHARALIST_PARTY_EDIT = 6;
        public const int STATE_QUEST_FRIEND_SELECT = 7;
        /// <summary>
        /// STATE_END maps to CommonState_Final. Before returning it, the states set
        /// NextTransitSceneID when they want a specific scene next, such as ADV or Town.
        /// </summary>
        public const int STATE_END = int.MaxValue - 1;

        public bool IsQuestStartConfirm{get;set;}
        /// <summary>
        /// Set by the party-edit state once its child scene is found. While it stays non-null, a
        /// later party edit reuses it instead of loading the scene again.
        /// </summary>
        public Star.UI.Edit.CharaListUI CharaListUI{get;set;}
        /// <summary>
        /// Set by the init state's SetupUI after MasterDisplayUI loads. The init state plays it in
        /// unless the next state is chapter select.
        /// </summary>
        public Star.UI.MasterDisplayUI MasterUI{get;set;}

        /// <summary>
        /// Filter over the background, which the init state plays in as its final step.
        /// </summary>
        [SerializeField] private Star.UI.AnimUIPlayer m_BGFilter;

        /// <summary>
        /// Set by the init state when advancing past a first clear lands the selection in a new
        /// chapter.
        /// </summary>
        public bool m_ForceChapterOpenAnim = false;

        /// <summary>
        /// Stored by Request_BattlePartySetAll. It is invoked after a successful send, or after the
        /// cost-over prompt is answered with Ok. Only one request's callback is held at a time.
        /// </summary>
        protected System.Action m_OnResultPartySetAllCallBack = null;

        //============================================================
        // 関数.
        //============================================================
        #region 関数.

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            // Initialization always runs first and decides which selection state follows it.
            SetNextState(STATE_INIT);
        }

        /// <summary>
        /// 破棄時.
        /// </summary>
        private void OnDestroy()
        {
            // Drops the UI references that the states shared through this owner.
            this.CharaListUI = null;
            this.MasterUI = null;
        }

        /// <summary>
        /// 更新.
        /// </summary>
        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// ステート変更.
        /// </summary>
        /// <param name="stateID">State.</param>
        public override GameStateBase ChangeState(int stateID)
        {
            // The switch reads m_NextStateID, not the stateID argument. Any ID outside these cases
            // yields null.
            switch (m_NextStateID)
            {
            // 初期化.
            case STATE_INIT:
                return new QuestState_Init(this);

            // クエスト種別選択中.
            case STATE_QUEST_CATEGORY_SELECT:
                return new QuestState_QuestCategorySelect(this);

            // クエストグループ選択中.
            case STATE_QUEST_GROUP_SELECT:
                return new QuestState_QuestGroupSelect(this);

            // クエストチャプター選択中.
            case STATE_QUEST_CHAPTER_SELECT:
                return new QuestState_QuestChapterSelect(this);

            // クエスト選択中.
            case STATE_QUEST_SELECT:
                return new QuestState_QuestSelect(this);

            // クエスト決定確認中.
            case STATE_QUEST_CONFIRM:
                return new QuestState_QuestConfirm(this);

            // パーティ編成選択中.
            case STATE_QUEST_CHARALIST_PARTY_EDIT:
                return new QuestState_CharaListPartyEdit(this);

            // フレンドキャラ選択中.
            case STATE_QUEST_FRIEND_SELECT:
                return new QuestState_QuestFriendSelect(this);

            // 終了.
            case STATE_END:
                return new CommonState_Final(this);
            }

            return null;
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public override void Destroy()
        {
            // The low-order background slot opened by BGLoad is closed whatever the next scene is.
            SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Close(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);

            switch(this.NextTransitSceneID)
            {
            case SceneDefine.eSceneID.Battle:
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.StopBGM();

                // The quest chosen for battle is looked up. If it has no quest data, the transit
                // stays on Battle unchanged.
                QuestManager.SelectQuest selectQuestData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest();
                QuestManager.QuestData targetQuestData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetQuestData(selectQuestData.m_QuestID);
                if(targetQuestData != null)
                {
                    int prevAdvID = targetQuestData.m_Param.m_AdvID_Prev;

                    bool isTransitADV = false;
                    // A value of -1 in m_AdvID_Prev means the quest has no pre-battle ADV.
                    // Otherwise the ADV plays unless all three hold: the skip setting is on, the
                    // quest is already cleared, and the ADV has already been seen.
                    if(prevAdvID != -1)
                    {
                        // 戦闘前ADVがある.
                        isTransitADV = true;

                        // 既読なら再生しない.
                        if (LocalSaveData.Inst.ADVSkipOnBattle
                        && targetQuestData.IsCleared()                                               // クリア済.
                        && SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserAdvData.IsOccurredAdv(prevAdvID)) // 既読.
                        {
                            // 戦闘前ADVはスキップ.
                            isTransitADV = false;
                        }
                    }

                    // ADVに遷移する.
                    if (isTransitADV)
                    {
                        // The transit is rerouted to ADV, and the ADV parameters name Battle as
                        // the scene to continue to afterwards.
                        this.NextTransitSceneID = SceneDefine.eSceneID.ADV;
                        SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SetAdvParam(prevAdvID, SceneDefine.eSceneID.Battle, false);
                    }
                }
                break;

            case SceneDefine.eSceneID.ADV:
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.StopBGM();
                break;
            }

            // 残りのChildSceneを順に破棄していく.
            SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SceneDefine.eChildSceneID.MasterDisplayUI);
        }

        /// <summary>
        /// 破棄できるかどうか.
        /// </summary>
        public override bool IsCompleteDestroy()
        {
            // Returns false until the MasterDisplayUI unload started in Destroy has finished.
            if (!SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.MasterDisplayUI)) return false;

            return true;
        }

        /// <summary>
        /// パーティのデータを保存する.
        /// </summary>
        public void SavePartyData()
        {
            // A fresh list replaces any earlier snapshot, and each party is deep-copied so later
            // edits to the live parties leave it unchanged. RevertPartyData restores this
            // snapshot, and the send callback compares weapons against it.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SavedPartyData = new List<UserBattlePartyData>();
            for (int i = 0; i < SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas.Count; i++)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SavedPartyData.Add((UserBattlePartyData)Copy.DeepCopy(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[i]));
            }

        }

        /// <summary>
        /// パーティデータを元に戻す.
        /// </summary>
        public void RevertPartyData()
        {
            // Null means nothing was saved, so nothing is restored. The snapshot entries are
            // written back by index and the snapshot is then cleared, so a second call does
            // nothing.
            if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SavedPartyData != null)
            {
                for (int i = 0; i < SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SavedPartyData.Count; i++)
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[i] = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SavedPartyData[i];
                }
                SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SavedPartyData = null;
            }
        }

        /// <summary>
        /// パーティ編成情報の送信.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void Request_BattlePartySetAll(System.Action callback)
        {
            // The callback is stored first because both the cost-over prompt and the server
            // response finish through it.
            this.m_OnResultPartySetAllCallBack = callback;
            var userData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;

            // 全編成にパーティーコストが設定されているかチェック.
            List<UserBattlePartyData> parties = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas;
            List<int> indexes = new List<int>();
            // Collects each party whose total cost exceeds the user's party cost limit. For
            // example, a limit of 100 with parties costing 80 and 120 collects index 1 only.
            for (int i = 0; i < parties.Count; ++i)
            {
                var totalCost = EditUtility.CalcPartyTotalCostAt(i);
                if (totalCost > userData.UserData.PartyCost)
                {
                    indexes.Add(i);
                }
            }

            // If any party is over the limit, their names are shown one per line in a yes/no
            // window and no request is sent. The flow continues in OnConfirmCostOver.
            if (indexes.Count > 0)
            {
                StringBuilder partyName = new StringBuilder();
                for (int i = 0; i < indexes.Count; ++i)
                {
                    if (i != 0) partyName.Append("\n");
                    partyName.Append(parties[indexes[i]].PartyName);
                }
                SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.YES_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.PartyCostOverTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.PartyCostOver), partyName.ToString(), OnConfirmCostOver);
                return;
            }

            PlayerRequestTypes.Battlepartysetall param = new PlayerRequestTypes.Battlepartysetall();

            // Each party gets one entry holding its managed ID and, slot by slot, its character
            // and weapon IDs. Both arrays are sized to the party's slot count.
            param.battlePartyMembers = new PlayerBattlePartyMember[parties.Count];
            for (int i = 0; i < param.battlePartyMembers.Length; i++)
            {
                UserBattlePartyData partyData = parties[i];
                param.battlePartyMembers[i] = new PlayerBattlePartyMember();
                param.battlePartyMembers[i].managedBattlePartyId = partyData.MngID;

                int memberCount = partyData.GetSlotNum();
                param.battlePartyMembers[i].managedCharacterIds = new long[memberCount];
                param.battlePartyMembers[i].managedWeaponIds = new long[memberCount];

                for (int m = 0; m < memberCount; m++)
                {
                    param.battlePartyMembers[i].managedCharacterIds[m] = partyData.GetMemberAt(m);
                    param.battlePartyMembers[i].managedWeaponIds[m] = partyData.GetWeaponAt(m);
                }
            }

            // The request is queued on the network queue, and its reply is handled in
            // Request_BattlePartySetAll_CallBack.
            MeigewwwParam wwwParam = PlayerRequest.Battlepartysetall(param, Request_BattlePartySetAll_CallBack);
            NetworkQueueManager.Request(wwwParam);

            // 通信中アイコンを表示.
            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
        }

        /// <summary>
        /// Only the Ok button reverts the parties to the snapshot and continues through the stored
        /// callback. Any other button closes the prompt without calling it.
        /// </summary>
        private void OnConfirmCostOver(int btn)
        {
            if (btn == (int)Star.UI.CommonMessageWindow.eButton.Ok)
            {
                this.RevertPartyData();
                m_OnResultPartySetAllCallBack.Call();
            }
        }

        /// <summary>
        /// パーティ編成情報の設定更新結果.
        /// </summary>
        /// <param name="wwwParam">Meigeの引数.</param>
        private void Request_BattlePartySetAll_CallBack(MeigewwwParam wwwParam)
        {
            // The response is parsed with no dialog. A null result returns without calling the
            // stored callback.
            PlayerResponseTypes.Battlepartysetall response
                = PlayerResponse.Battlepartysetall(wwwParam, ResponseCommon.DialogType.None, null);
            if (response == null)
            {
                return;
            }

            ResultCode result = response.GetResult();
            // A failure code shows an error window and also returns without the callback.
            if (result != ResultCode.SUCCESS)
            {
                // サーバ側でエラーが発生しました、にする.
                APIUtility.ShowErrorWindowOk(result.ToMessageString());
                return;
            }

            // 編成画面の編集フラグfalse.
            var globalParam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
            // On success the server holds the current parties, so the unsent-edit flag is cleared.
            globalParam.IsDirtyPartyEdit = false;

            // 装備ミッションチェック.
            if ( globalParam.SavedPartyData != null )
            {
				for ( int i = 0 ; i < globalParam.SavedPartyData.Count ; i++ )
				{
					bool isWeaponChanged = false;
					UserBattlePartyData partyData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserBattlePartyData( globalParam.SavedPartyData[i].MngID );
					if ( partyData != null)
					{
						for ( int j = 0 ; j < globalParam.SavedPartyData[i].WeaponMngIDs.Length ; j++ )
						{
							if ( globalParam.SavedPartyData[i].WeaponMngIDs[j] != partyData.WeaponMngIDs[j] )
							{
								isWeaponChanged = true;
								break;
							}
						}
					}

					if ( isWeaponChanged )
					{
						MissionManager.UnlockAction( eXlsMissionSeg.Edit, eXlsMissionEditFuncType.WeaponEquipment );
						break;
					}
				}
			}

            // Reached only on a successful response.
            m_OnResultPartySetAllCallBack.Call();
        }

		/// <summary>
		/// 背景を暗くする
		/// </summary>
		public void PlayInBGFilter()
		{
			m_BGFilter.PlayIn();
		}

		/// <summary>
		/// 背景の暗さを戻す
		/// </summary>
		public void PlayOutBGFilter()
		{
			m_BGFilter.PlayOut();
		}

		/// <summary>
		/// A non-negative chapterId picks a story background offset from QuestStory_0: chapter 1
		/// gives QuestStory_0 and chapter 3 gives QuestStory_0 + 2. A negative ID opens the generic
		/// quest background. Both go to the low-order slot that Destroy closes.
		/// </summary>
		public void BGLoad(int chapterId, bool fade)
		{
            if (chapterId >= 0)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Open(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low, (Star.UI.BackGround.UIBackGroundManager.eBackGroundID)((int)Star.UI.BackGround.UIBackGroundManager.eBackGroundID.QuestStory_0 + chapterId - 1), fade);
            }else{
                SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Open(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low, Star.UI.BackGround.UIBackGroundManager.eBackGroundID.Quest, fade);
            }
		}
		#endregion
	}
}
