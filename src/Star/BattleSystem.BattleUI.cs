/*
 * Links the battle's state to its on-screen battle UI. The battle UI component is looked up once
 * by menu name and cached in m_BattleUI, and InitializeBattleUI subscribes this class's handlers
 * to its events; the handlers mostly turn taps into calls on m_InputData. At wave start and turn
 * start the code redraws the wave counter, the together gauge, the order indicator, command
 * buttons, status bars and target markers from m_Order, whose frame 0 is treated throughout as the
 * acting character. m_InputData.SelectCommandIndex, with -1 meaning no command chosen, is shared
 * by command-button setup, selection and target markers. The file also resets the battle for a
 * retry, fills m_Result with rank and kill data, picks scheduled drops and sends save requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CharacterDefine = Star.CharacterDefine;
using BattleDefine = Star.BattleDefine;
using CharacterHandler = Star.CharacterHandler;
using QuestData = Star.QuestManager.QuestData;
using BattleOrderIndicator = Star.UI.Battle.BattleOrderIndicator;
using CharacterStatus = Star.UI.Battle.CharacterStatus;
using CommandButton = Star.UI.Battle.CommandButton;
using TargetMarker = Star.UI.Battle.TargetMarker;
using TogetherButton = Star.UI.Battle.TogetherButton;
using TutorialMessage = Star.UI.TutorialMessage;
using TutorialTarget = Star.UI.TutorialTarget;

namespace Star
{
    public partial class BattleSystem : MonoBehaviour
    {
        /// <summary>
        /// Resets the battle for a retry. The player party is revived, the action order is rebuilt
        /// from the living characters, the together-attack state and input are cleared, auto is
        /// turned off, and the UI, camera and BGM are brought back. Finally, preparation is started
        /// for any player member not yet prepared; IsDonePrepareOnRetry polls the same condition.
        /// </summary>
        private void ExecRetry()
        {
            // プレイヤーパーティの復活登録.
            PlayerParty.ResetOnRevival();
            // 控えメンバーの状態初期化.
            for(int i=0; i<6; ++i)
            {
                // Gives each of the six join slots the member index equal to its own number, so
                // slot 4 gets index 4.
                PlayerParty.SetJoinMemberIndex((BattleDefine.eJoinMember)i, i);
            }

            // 行動順データ初期化.
            m_Order.Reset();
            // Only join slots 0-2 of each party enter the order, so members in slots 3-5 get no
            // frame here. Empty slots and dead characters are skipped, so only living, placed
            // characters can act.
            for(int i=0; i<(int)BattleDefine.ePartyType.Num; ++i)
            {
                for(int j=0; j<3; ++j)
                {
                    CharacterHandler chara = m_Parties[i].GetMember((BattleDefine.eJoinMember)j);

                    if(chara == null)
                    {
                        continue;
                    }

                    if(chara.CharaBattle.Param.IsDead() == false)
                    {

                        // The order value is derived from the character's fixed speed by
                        // BattleCommandParser. Sorting happens once, after every frame is added.
                        float val = BattleCommandParser.CalcOrderValue(chara.CharaBattle.Param.FixedSpd());
                        m_Order.AddFrameData(BattleOrder.eFrameType.Chara, chara, val);
                    }
                }
            }
            // After sorting, frame 0 is the one that GetFrameOwnerAt(0) and GetFrameDataAt(0) read
            // elsewhere in this class as the current actor.
            m_Order.SortOrder();
            // とくぎ状態更新
            bool isCanTogether = m_Order.CanBeTogehterAttack();
            // The same availability flag feeds both the together data's turn-start setup and the
            // executable flag, so the two cannot disagree for this turn.
            m_Order.GetTogetherData().SetupOnTurnStart(isCanTogether);
            m_Order.SetTogetherAttackExecutable(isCanTogether);

            // 入力情報初期化.
            m_InputData.Reset();
            // Any queued command from the failed attempt is dropped along with the input state, so
            // nothing from it runs after the retry.
            ClearExecCommand();

            // Clears the master-skill, friend-used and member-change flags so the retried battle
            // does not inherit them from the previous attempt. OnSelectMemberChange is what sets
            // m_ExecutedMemberChange again.
            BSD.MstSkillFlg = false;

            BSD.FrdUsed = false;
            m_ExecutedMemberChange = false;

            // オートを解除
            m_Option.SetIsAuto(false);
            // The UI flag is read back from m_Option instead of being passed false directly, so
            // the button always shows the option's actual state.
            m_BattleUI.SetAutoFlag(m_Option.GetIsAuto());

            m_BattleUI.PlayIn();

            // デフォルトカメラ位置引き直し
            m_BattleCamera.ToDefault(0.0f);

            // BGM出す
            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.ResumeBGM();

            // バトル前パーフェクト演出処理準備
            for (int index = 0; index < 6; ++index)
            {
                // Covers all six slots, reserves included. Members already prepared are skipped,
                // so calling this twice does not prepare anyone twice.
                CharacterHandler member = PlayerParty.GetMember((BattleDefine.eJoinMember)index);
                if (member != null && !member.IsDonePreparePerfect())
                {
                    // リソースセットアップはPartyHandlerでやってしまっているのでここではしない.
                    member.PrepareWithoutResourceSetup(false);
                }
            }
        }

        /// <summary>
        /// Returns true only when every occupied slot of the six reports IsDonePreparePerfect.
        /// Empty slots count as done, so a party with no members returns true at once.
        /// </summary>
        private bool IsDonePrepareOnRetry()
        {
            for (int index = 0; index < 6; ++index)
            {
                CharacterHandler member = PlayerParty.GetMember((BattleDefine.eJoinMember)index);
                if (member != null && !member.IsDonePreparePerfect())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 結果形成に使うパラメータをセットアップ.
        /// </summary>
        public void CalcResultPreRequest()
        {
            // The quest is looked up by m_QuestParam.m_ID. If it is not found, the method returns
            // before writing anything, and m_Result keeps whatever values it already had, clear
            // rank included.
            QuestData data = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetQuestData(m_QuestParam.m_ID);
            if (data == null)
            {
                return;
            }
            // クエストID
            m_Result.m_QuestID = data.m_Param.m_ID;
            // 割り込みフレンドAppearUseカウント.
            m_Result.m_InterruptFriendUseNum = BSD.FrdUseCount;
            // マスタースキルUseカウント.
            m_Result.m_MasterSkillUseNum = BSD.MstSkillCount;
            // 討伐済みモンスター数
            if (m_Result.m_Status == BattleResult.eStatus.Clear)
            {
                // Killed enemies are recorded only for a Clear result. Every entry of every wave
                // whose ID is not -1 is added, one call per entry. For example, two waves of three
                // entries with one -1 entry give five AddKilledEnemy calls, and a repeated ID is
                // passed once per occurrence.
                List<BattleOccurEnemy.OneWave> waves = BSD.Enemies.GetWaves();
                for (int i = 0; i < waves.Count; ++i)
                {
                    BattleOccurEnemy.OneWave wave = waves[i];
                    for (int j = 0; j < wave.m_Enemies.Count; ++j)
                    {
                        if (wave.m_Enemies[j].m_EnemyID != -1)
                        {
                            m_Result.AddKilledEnemy(wave.m_Enemies[j].m_EnemyID);
                        }
                    }
                }
            }


            // 初回クリアならtrue
            m_Result.m_IsFirstClear = false;
            // A first clear means the stored clear rank is still None. m_IsFirstClear was reset to
            // false just above, so a quest that was cleared before reports false.
            if (data != null)
            {
                if (data.m_ClearRank == QuestDefine.eClearRank.None)
                {
                    m_Result.m_IsFirstClear = true;
                }
            }
            // 戦闘不能になった味方の数.
            m_Result.m_DeadCount = 0;
            // Counts dead characters across all six join slots, reserves included, and skips empty
            // slots.
            for (int i = 0; i < 6; ++i)
            {
                BattleDefine.eJoinMember join = (BattleDefine.eJoinMember)i;
                CharacterHandler ch = PlayerParty.GetMember(join);
                if (ch != null && ch.CharaBattle.Param.IsDead())
                {
                    m_Result.m_DeadCount++;
                }
            }
            // 撤退した回数.
            m_Result.m_ContinueCount = BSD.ContCount;
            // クリアランク.
            if (m_QuestParam.m_IsLoserBattle == 1)
            {
                m_Result.m_ClearRank = QuestDefine.eClearRank.StarMax;
            }
            else if (BSD.ContCount > 0)
            {
                m_Result.m_ClearRank = QuestDefine.eClearRank.Star1;
            }
            else if(m_Result.m_DeadCount == 0)
            {
                m_Result.m_ClearRank = QuestDefine.eClearRank.StarMax;
            }
            else if(m_Result.m_DeadCount == 1)
            {
                m_Result.m_ClearRank = QuestDefine.eClearRank.Star2;
            }
            else
            {
                m_Result.m_ClearRank = QuestDefine.eClearRank.Star1;
            }
        }

        /// <summary>
        /// ドロップ宝箱判定.
        /// </summary>
        /// <returns></returns>
        private BattleDropItem JudgeDropItem(int waveIndex, BattleDefine.eJoinMember join)
        {
            // Picks the drop scheduled for this wave and join slot, using the slot's enum value as
            // the array index. It returns the item only when IsDrop is true and null otherwise.
            // waveIndex and join must lie within the schedule arrays, or the indexing throws.
            BattleDropItem[] scheduleItems = BSD.ScheduleItems[waveIndex].Items;
            if (scheduleItems[(int)join].IsDrop())
            {
                BattleDropItem item = scheduleItems[(int)join];
                return item;
            }
            return null;
        }

        /// <summary>
        /// ウエーブ開始時のセーブ通信リクエスト.
        /// </summary>
        private void RequestSaveOnWaveStart()
        {
            // Sends the current battle data with the argument 3. RequestSaveIfFailed uses the same
            // call with null and -1.
            SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.Request_SaveBSD(this.BSD, 3);
        }
        /// <summary>
        /// ウエーブ開始失敗時のセーブ通信リクエスト.
        /// </summary>
        private void RequestSaveIfFailed()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.Request_SaveBSD(null, -1);
        }

        /// <summary>
        /// BLEUI取得.
        /// </summary>
        public Star.UI.Battle.BattleUI BattleUI
        {
          get
          {
            return this.m_BattleUI;
          }
        }

        /// <summary>
        /// ポーズ時にバトルUIが使用できるように先行してバトルUIの読み込み準備をセットアップします.
        /// </summary>
        private void PrecedeInitializeBattleUI()
        {
            // Looks up and caches the component if needed, then starts loading character resources
            // for the available IDs. No events are subscribed and Setup is not called here, so
            // InitializeBattleUI must still run; it reuses the cached component.
            if (m_BattleUI == null)
            {
                // バトルUIコンポーネント取得
                m_BattleUI = UIUtility.GetMenuComponent<Star.UI.Battle.BattleUI>("Battle_BattleUI");
            }

            if (m_BattleUI != null)
            {
                m_BattleUI.PrepareCharaResource(PlayerParty.GetAvailableCharaIDs());
            }
        }

        /// <summary>
        /// バトルUIを初期化する
        /// </summary>
        /// <returns>初期化を行ったらtrue/行わなかったらfalse</returns>
        private bool InitializeBattleUI()
        {
            // Returns false only when the menu component cannot be found, and then nothing is set
            // up or subscribed. Once found, the component is kept in m_BattleUI for later calls.
            if (m_BattleUI == null)
            {
                // バトルUIコンポーネント取得
                m_BattleUI = UIUtility.GetMenuComponent<Star.UI.Battle.BattleUI>("Battle_BattleUI");
                if (m_BattleUI == null)
                {
                    return false;
                }
            }
            // セットアップ
            m_BattleUI.Setup(this, m_InstaniatedFriendCharaID, m_MasterOrbData.OrbID);

            // コールバック挿入
            m_BattleUI.OnMemberChange += OnMemberChange;
            // Handlers are attached with +=, so each successful call adds one more subscription
            // per event.
            m_BattleUI.OnSelectMemberChange += OnSelectMemberChange;
            m_BattleUI.OnCancelMemberChange += OnCancelMemberChange;
            m_BattleUI.OnSelectMasterSkill += OnSelectMasterSkill;
            m_BattleUI.OnClickTogetherButton += OnClickTogetherButton;
            m_BattleUI.OnDecideTogetherMember += OnDecideTogetherMember;
            m_BattleUI.OnDecideTogether += OnDecideTogether;
            m_BattleUI.OnCancelTogether += OnCancelTogether;
            m_BattleUI.OnChangeCommandButton += OnChangeCommandButton;      // スワイプ切り替え.
            m_BattleUI.OnClickCommandButton += OnClickCommandButton;        // 実行ボタン.
            m_BattleUI.OnClickFriendButton += OnClickFriendButton;
            m_BattleUI.OnJudgeInterruptFriendJoinSelect += OnJudgeInterruptFriendJoinSelect;
            m_BattleUI.OnDecideInterruptFriendJoinSelect += OnDecideInterruptFriendJoinSelect;
            m_BattleUI.OnCancelInterruptFriendJoinSelect += OnCancelInterruptFriendJoinSelect;
            m_BattleUI.OnClickAutoButton += OnClickAutoButton;
            m_BattleUI.OnClickMenuButton += OnClickMenuButton;
            m_BattleUI.OnCancelBattleMenuWindow += OnCancelBattleMenuWindow;
            m_BattleUI.OnClickRetireButton += OnClickRetireButton;

            // オートのフラグだけ引き継ぐ
            m_BattleUI.SetAutoFlag(m_Option.GetIsAuto());

            // 入力制御
            m_BattleUI.SetEnableInput(false);

            // Input is left disabled on return; other code has to enable it before the player can
            // use the UI.
            return true;
        }

        /// <summary>
        /// BLEUIをウエーブ開始直後の状態にセットアップ.
        /// </summary>
        private void SetupBattleUIOnWaveStart()
        {
            // For each dropped item, passes that item's treasure box index together with the total
            // drop count. With three drops there are three calls, each with count 3.
            if (m_Result.m_DropItems != null)
            {
                for (int i = 0; i < m_Result.m_DropItems.Count; i++)
                {
                    m_BattleUI.GetReward().SetRewardNum(m_Result.m_DropItems[i].GetTreasureBoxIndex(), m_Result.m_DropItems.Count);
                }
            }

            // Shows the wave counter from the battle data's wave index and wave count.
            m_BattleUI.SetWave((int)BSD.WaveIdx, (int)BSD.WaveNum);

            // Hides the turn-owner marker, all target markers and every command button, so nothing
            // from the previous wave stays on screen until the first turn starts.
            SetTurnOwnerMarker(false);
            m_BattleUI.SetTargetMarkerAllEnableRender(false);

            int max = m_BattleUI.GetCommandButtonNum();
            for (int i = 0; i < max; ++i)
            {
                m_BattleUI.GetCommandButton(i).Hide();
            }

            // At wave start the together button reads its value from BSD.Gauge with the extra true
            // argument. Turn start reads m_Order.GetGauge() instead.
            m_BattleUI.GetTogetherButton().Apply(BSD.Gauge.GetValue(), true);

            BattleOrderIndicator order = m_BattleUI.GetOrder();
            // Redraws the order indicator from frame 0 with no animation.
            order.SetFrames(m_Order, 0, BattleOrderIndicator.eMoveType.Immediate);
        }

        /// <summary>
        /// BLEUIをターン開始直後の状態にセットアップ.
        /// </summary>
        private void SetupBattleUIOnTurnStart(CharacterHandler topCharaHndl)
        {
            // The UI depends on which side owns frame 0. A player turn shows the owner marker, the
            // together gauge and whether a together attack can run. An enemy turn blanks the
            // command set. After an order slide (m_IsAfterOrderSlide), command buttons are left as
            // they are.
            if (topCharaHndl.CharaBattle.MyParty.IsPlayerParty)
            {
                SetTurnOwnerMarker(true);

                TogetherButton together = m_BattleUI.GetTogetherButton();
                together.Apply(m_Order.GetGauge().GetValue());
                together.SetExecutableTogetherAttack(m_Order.GetTogetherData().Executable());

                if (m_IsAfterOrderSlide == false)
                {
                    // Passing true clears the command selection to -1, so the UpdateTargetMarker
                    // call below only hides the markers and returns.
                    SetupCommandButton(true);
                }
            }
            else
            {
                if (m_IsAfterOrderSlide == false)
                {
                    m_BattleUI.SetCommandSetBlank();
                }
            }

            // Both sides then refresh the top character's stun bar with movement and show the
            // order indicator and top UI.
            UpdateUIStun(topCharaHndl, true);

            UpdateTargetMarker(BattleDefine.eJoinMember.None);

            BattleOrderIndicator order = m_BattleUI.GetOrder();
            order.SetEnableRender(true);

            m_BattleUI.PlayInTopUI();
        }

        /// <summary>
        /// バトルUIをプレイヤー操作ターン外しの状態に閉じる.
        /// </summary>
        private void CloseBattleUIOnPlayerTurn()
        {
            // Hides only the turn-owner marker and the target markers; command buttons and status
            // bars are left as they are.
            SetTurnOwnerMarker(false);
            m_BattleUI.SetTargetMarkerAllEnableRender(false);
        }

        /// <summary>
        /// 存在する全キャラクターのステータス表示を更新します.
        /// </summary>
        public void UpdateAllCharacterStatus(int enableRenderChange, bool isMoveHpBar = false, bool isUpdateIconOnly = false)
        {
            // enableRenderChange follows the per-side update methods: 1 shows, 2 leaves visibility
            // alone, and any other value hides. Only a 1 is edited: a dead character's 1 becomes
            // 0, so it is hidden. With 2, a dead character keeps its current visibility. Each
            // party's slots 0-2 are visited, empty ones included, and the per-side methods hide
            // empty ones.
            for (int i = 0; i < (int)BattleDefine.ePartyType.Num; ++i)
            {
                BattlePartyData party = m_Parties[i];

                for (int j = 0; j < 3; ++j)
                {
                    CharacterHandler charaHndl = party.GetMember((BattleDefine.eJoinMember)j);

                    int enableRenderChangeEdited = enableRenderChange;
                    if (enableRenderChangeEdited == 1)
                    {
                        if (charaHndl != null && charaHndl.CharaBattle.Param.IsDead())
                        {
                            // 死んでいるキャラは表示しない.
                            enableRenderChangeEdited = 0;
                        }
                    }

                    UpdateUICharaStatus(
                        party.PartyType,
                        (BattleDefine.eJoinMember)j,
                        enableRenderChangeEdited,
                        isMoveHpBar,
                        isUpdateIconOnly);
                }
            }
        }
        /// <summary>
        /// Sends Player to the player-status method and every other party type to the enemy-status
        /// method.
        /// </summary>
        public void UpdateUICharaStatus(
            BattleDefine.ePartyType partyType,
            BattleDefine.eJoinMember join,
            int enableRenderChange,
            bool isMoveHpBar = false,
            bool isUpdateIconOnly = false)
        {
            if (partyType == BattleDefine.ePartyType.Player)
            {
                UpdateUIPlayerStatus(join, enableRenderChange, isMoveHpBar, isUpdateIconOnly);
            }
            else
            {
                UpdateUIEnemyStatus(join, enableRenderChange, isMoveHpBar, isUpdateIconOnly);
            }
        }

        /// <summary>
        /// UIのプレイヤーステータスの表示を更新します.
        /// </summary>
        /// <param name="join"></param>
        /// <param name="enableRenderChange"></param>
        private void UpdateUIPlayerStatus(BattleDefine.eJoinMember join, int enableRenderChange, bool isMoveHpBar = false, bool isUpdateIconOnly = false)
        {
            // Does nothing when the UI has no status for this slot, and hides the status when the
            // slot is empty. With isUpdateIconOnly set, HP is left untouched, but stun, element
            // and status icons are always refreshed.
            CharacterStatus ui = m_BattleUI.GetPlayerStatus(join);
            if (ui != null)
            {
                CharacterHandler ch = PlayerParty.GetMember(join);
                if (ch != null)
                {
                    if (!isUpdateIconOnly)
                    {
                        ui.SetHp(ch.CharaBattle.Param.GetHp(), ch.CharaBattle.Param.FixedMaxHp(), isMoveHpBar);
                    }
                    ui.SetStun(ch.CharaBattle.GetStunRatio(), isMoveHpBar);
                    ui.SetElementType(ch.CharaParam.ElementType);
                    ui.SetIcons(ch.CharaBattle.GetFlagForUIStatusIcon());

                    // A value of 2 keeps the current visibility; 1 shows the status and any other
                    // value hides it.
                    if (enableRenderChange != 2)
                    {
                        ui.SetEnableRender(enableRenderChange == 1, false);
                    }

                    // 位置も更新しておく.
                    m_BattleUI.SetPlayerStatusPosition((int)join, ch.CacheTransform.position);
                }
                else
                {
                    ui.SetEnableRender(false, false);
                }
            }
        }

        /// <summary>
        /// UIの敵ステータスの表示を更新します.
        /// </summary>
        /// <param name="join"></param>
        /// <param name="enableRenderChange"></param>
        private void UpdateUIEnemyStatus(BattleDefine.eJoinMember join, int enableRenderChange, bool isMoveHpBar = false, bool isUpdateIconOnly = false)
        {
            // Works the same as the player version but reads EnemyParty and also updates the
            // charge count against its maximum.
            CharacterStatus ui = m_BattleUI.GetEnemyStatus(join);
            if (ui != null)
            {
                CharacterHandler ch = EnemyParty.GetMember(join);
                if (ch != null)
                {
                    if (!isUpdateIconOnly) {
                        ui.SetHp(ch.CharaBattle.Param.GetHp(), ch.CharaBattle.Param.FixedMaxHp(), isMoveHpBar);
                    }
                    ui.SetStun(ch.CharaBattle.GetStunRatio(), isMoveHpBar);
                    ui.SetElementType(ch.CharaParam.ElementType);
                    ui.SetIcons(ch.CharaBattle.GetFlagForUIStatusIcon());
                    ui.SetCharge(ch.CharaBattle.Param.GetChargeCount(), ch.CharaBattle.Param.GetChargeCountMax());

                    if (enableRenderChange != 2)
                    {
                        ui.SetEnableRender(enableRenderChange == 1, false);
                    }

                    // 位置も更新しておく.
                    m_BattleUI.SetEnemyStatusPosition((int)join, ch.CacheTransform.position);
                }
                else
                {
                    ui.SetEnableRender(false, false);
                }
            }
        }

        /// <summary>
        /// UIのスタンゲージ表示を更新します.
        /// </summary>
        /// <param name="charaHndl"></param>
        public void UpdateUIStun(CharacterHandler charaHndl, bool isMoveBar)
        {
            // Chooses the player or enemy status widget by the character's party type and updates
            // only its stun bar; a slot with no widget is skipped.
            CharacterStatus ui = null;
            if (charaHndl.CharaBattle.MyParty.PartyType == BattleDefine.ePartyType.Player)
            {
                ui = m_BattleUI.GetPlayerStatus(charaHndl.CharaBattle.Join);
            }
            else
            {
                ui = m_BattleUI.GetEnemyStatus(charaHndl.CharaBattle.Join);
            }

            if (ui != null)
            {
                ui.SetStun(charaHndl.CharaBattle.GetStunRatio(), isMoveBar);
            }
        }

        /// <summary>
        /// ターンオーナーのマーカー表示の設定.
        /// </summary>
        /// <param name="flg"></param>
        private void SetTurnOwnerMarker(bool flg)
        {
            // Without an owner, or when hiding, the position stays Vector3.zero. The offset is
            // scaled by the owner's x scale, so an owner at x scale 2 gets twice the offset.
            Vector3 pos = Vector3.zero;
            if (flg)
            {
                CharacterHandler owner = m_Order.GetFrameOwnerAt(0);
                if (owner != null)
                {
                    pos = owner.CacheTransform.position + (uiTurnOwnerMarkerPosOffset * owner.CacheTransform.lossyScale.x);
                }
            }
            m_BattleUI.SetTurnOwnerMarker(flg, pos);
        }

        /// <summary>
        /// ターゲットマーカーの更新.
        /// </summary>
        private void UpdateTargetMarker(BattleDefine.eJoinMember join, bool isUseUniqueSkill = false)
        {
            // アクションの主体.
            CharacterHandler ownerChara = m_Order.GetFrameOwnerAt(0);
            // 主体がnullだったらどうしようもないので処理しない
            if (ownerChara == null)
            {
                return;
            }

            if (join != BattleDefine.eJoinMember.None)
            {
                // The stored single target is kept on the owner's party, so later single-target
                // cases and later calls read this choice.
                ownerChara.CharaBattle.MyParty.SingleTargetIndex = join;
            }

            // 全部非表示からスタート.
            m_BattleUI.SetTargetMarkerAllEnableRender(false);

            BattleCommandData command = null;

            if (!isUseUniqueSkill)
            {
                if (m_InputData.SelectCommandIndex != -1)
                {
                    command = ownerChara.CharaBattle.GetCommandDataAt(m_InputData.SelectCommandIndex);
                }
                else
                {
                    return;
                }
            }
            else
            {
                command = ownerChara.CharaBattle.GetUniqueSkillCommandData();
            }

            if (command != null)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_SELECT, 1.0f);

                switch (command.MainSkillTargetType)
                {
                    case eSkillTargetType.Self:                 // 対象：自身
                        {
                            CharacterHandler target = ownerChara;
                            Transform heightTargetTr;
                            float heightOffset;
                            target.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out heightTargetTr, out heightOffset);

                            TargetMarker.eMode mode = TargetMarker.eMode.Normal;
                            m_BattleUI.SetTargetMarker(0, true, heightTargetTr, new Vector3(0.0f, heightOffset, 0.0f), mode);
                            m_BattleUI.ClearTargetMarkerOrderIcon();
                            m_BattleUI.SetTargetMarkerToOrderIcon(target.CharaBattle.MyParty.PartyType, target.CharaBattle.Join, true);
                        }
                        break;
                    case eSkillTargetType.TgtSingle:            // 対象：敵単体
                        {
                            // Reads the opposing party's member at the stored single-target slot
                            // and dereferences it directly, so this case expects that slot to hold
                            // a member. SelectCommandButton runs OptimizeTargetIndex before it
                            // calls this method.
                            CharacterHandler target = ownerChara.CharaBattle.TgtParty.GetMember(ownerChara.CharaBattle.MyParty.SingleTargetIndex);
                            Transform heightTargetTr;
                            float heightOffset;
                            target.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out heightTargetTr, out heightOffset);

                            TargetMarker.eMode mode = TargetMarker.eMode.Normal;
                            // A positive compatibility shows Weak, a negative one shows Resist,
                            // and 0 leaves the marker Normal.
                            int adv = BattleCommandParser.JudgeElementCompatibility(command.GetAttackSkillElementTypes(), target.CharaParam.ElementType);
                            if (adv > 0)
                            {
                                mode = TargetMarker.eMode.Weak;
                            }
                            else if (adv < 0)
                            {
                                mode = TargetMarker.eMode.Resist;
                            }
                            m_BattleUI.SetTargetMarker(0, true, heightTargetTr, new Vector3(0.0f, heightOffset, 0.0f), mode);
                            m_BattleUI.ClearTargetMarkerOrderIcon();
                            m_BattleUI.SetTargetMarkerToOrderIcon(target.CharaBattle.MyParty.PartyType, target.CharaBattle.Join, true);
                        }
                        break;
                    case eSkillTargetType.TgtAll:               // 対象：敵全体
                        {
                            m_BattleUI.ClearTargetMarkerOrderIcon();
                            // markerIndex only advances for living targets, so markers are packed
                            // from 0. For members alive, dead, alive, markers 0 and 1 are used.
                            int markerIndex = 0;
                            List<CharacterHandler> targetMembers = ownerChara.CharaBattle.TgtParty.GetJoinMembers(false);
                            for (int i = 0; i < targetMembers.Count; ++i)
                            {
                                CharacterHandler target = targetMembers[i];
                                if (!target.CharaBattle.Param.IsDead())
                                {
                                    Transform heightTargetTr;
                                    float heightOffset;
                                    target.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out heightTargetTr, out heightOffset);
                                    TargetMarker.eMode mode = TargetMarker.eMode.Normal;
                                    int adv = BattleCommandParser.JudgeElementCompatibility(command.GetAttackSkillElementTypes(), target.CharaParam.ElementType);
                                    if (adv > 0)
                                    {
                                        mode = TargetMarker.eMode.Weak;
                                    }
                                    else if (adv < 0)
                                    {
                                        mode = TargetMarker.eMode.Resist;
                                    }

                                    m_BattleUI.SetTargetMarker(markerIndex, true, heightTargetTr, new Vector3(0.0f, heightOffset, 0.0f), mode);
                                    m_BattleUI.SetTargetMarkerToOrderIcon(target.CharaBattle.MyParty.PartyType, target.CharaBattle.Join, true);
                                    markerIndex++;
                                }
                            }
                        }
                        break;
                    case eSkillTargetType.MySingle:             // 対象：味方単体
                        {
                            CharacterHandler target = ownerChara.CharaBattle.MyParty.GetMember(ownerChara.CharaBattle.MyParty.SingleTargetIndex);
                            Transform heightTargetTr;
                            float heightOffset;
                            target.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out heightTargetTr, out heightOffset);

                            TargetMarker.eMode mode = TargetMarker.eMode.Normal;
                            m_BattleUI.SetTargetMarker(0, true, heightTargetTr, new Vector3(0.0f, heightOffset, 0.0f), mode);
                            m_BattleUI.ClearTargetMarkerOrderIcon();
                            m_BattleUI.SetTargetMarkerToOrderIcon(target.CharaBattle.MyParty.PartyType, target.CharaBattle.Join, true);
                        }
                        break;
                    case eSkillTargetType.MyAll:                // 対象：味方全体
                        {
                            m_BattleUI.ClearTargetMarkerOrderIcon();
                            int markerIndex = 0;
                            // Works like the enemy-all case but with no element check, so every
                            // ally marker is Normal.
                            List<CharacterHandler> targetMembers = ownerChara.CharaBattle.MyParty.GetJoinMembers(false);
                            for (int i = 0; i < targetMembers.Count; ++i)
                            {
                                CharacterHandler target = targetMembers[i];
                                if (!target.CharaBattle.Param.IsDead())
                                {
                                    Transform heightTargetTr;
                                    float heightOffset;
                                    target.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out heightTargetTr, out heightOffset);
                                    TargetMarker.eMode mode = TargetMarker.eMode.Normal;
                                    m_BattleUI.SetTargetMarker(markerIndex, true, heightTargetTr, new Vector3(0.0f, heightOffset, 0.0f), mode);

                                    markerIndex++;
                                    m_BattleUI.SetTargetMarkerToOrderIcon(target.CharaBattle.MyParty.PartyType, target.CharaBattle.Join, true);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 割り込みフレンドのターゲット表示の更新.
        /// </summary>
        private void UpdateTargetMarkerOnInterruptFriend(BattleDefine.eJoinMember join)
        {
            // Records the chosen member in the input data first, then hides all markers and draws
            // a single Normal marker on that player member. An empty slot leaves all markers
            // hidden. Order icons are not touched here.
            m_InputData.InputInterruptFriend_Select(join);

            // 全部非表示からスタート.
            m_BattleUI.SetTargetMarkerAllEnableRender(false);
            // アクションの主体.
            CharacterHandler ownerChara = PlayerParty.GetMember(join);
            if (ownerChara != null)
            {
                Transform heightTargetTr;
                float heightOffset;
                ownerChara.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out heightTargetTr, out heightOffset);
                TargetMarker.eMode mode = TargetMarker.eMode.Normal;
                m_BattleUI.SetTargetMarker(0, true, heightTargetTr, new Vector3(0.0f, heightOffset, 0.0f), mode);
            }
        }

        /// <summary>
        /// コマンドボタンをセットアップします.
        /// </summary>
        /// <param name="isUnSelect"></param>
        private void SetupCommandButton(bool isUnSelect = false, bool isUpdateSlideUIOnUnSelect = true)
        {
            // Runs only when frame 0 is a character frame owned by the player party. Button i
            // shows command i while i is below CommandNum, and the remaining buttons play out.
            BattleOrder.FrameData topFrame = m_Order.GetFrameDataAt(0);
            if (topFrame.IsCharaType == false)
            {
                return;
            }
            CharacterHandler charaHndl = topFrame.m_Owner;
            if (charaHndl.CharaBattle.MyParty.IsPlayerParty == false)
            {
                return;
            }

            int commandBtnMax = m_BattleUI.GetCommandButtonNum();
            for (int i = 0; i < commandBtnMax; ++i)
            {
                CommandButton btn = m_BattleUI.GetCommandButton(i);

                btn.SetCommandIndex(i);

                btn.SetMode(CommandButton.eMode.None);
                if (i < charaHndl.CharaBattle.CommandNum)
                {
                    BattleCommandData commandData = charaHndl.CharaBattle.GetCommandDataAt(i);
                    switch (commandData.CommandType)
                    {
                        case BattleCommandData.eCommandType.NormalAttack:
                            btn.SetupNormalAttack(
                                (eSkillType)commandData.SkillParam.m_SkillType,
                                commandData.GetAttackSkillElementTypes());
                            break;
                        case BattleCommandData.eCommandType.Guard:
                            // Guard has no type-specific setup; its button still gets the recast
                            // gauge and is shown below.
                            break;
                        case BattleCommandData.eCommandType.Skill:
                            {
                                // Skill and weapon-skill buttons are set up the same way. Whether
                                // Silence is active on the character is passed in, so the button
                                // can reflect it.
                                btn.SetupSkill(
                                    (eSkillType)commandData.SkillParam.m_SkillType,
                                    commandData.GetAttackSkillElementTypes(),
                                    charaHndl.CharaParam.ClassType,
                                    charaHndl.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Silence));
                            }
                            break;
                        case BattleCommandData.eCommandType.WeaponSkill:
                            {
                                btn.SetupSkill(
                                    (eSkillType)commandData.SkillParam.m_SkillType,
                                    commandData.GetAttackSkillElementTypes(),
                                    charaHndl.CharaParam.ClassType,
                                    charaHndl.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Silence));
                            }
                            break;
                        default:
                            break;
                    }

                    btn.SetRecastGauge(
                        commandData.RecastVal,
                        commandData.RecastMax,
                        commandData.RecastRecoveredFlg,
                        commandData.Owner.CharaBattle);
                    // The recovered flag is cleared right after the button receives it, so a
                    // recast recovery reaches the button only on the first setup after it happens.
                    commandData.ResetRecastRecoverdFlg();

                    btn.SetEnableRender(true);
                }
                else
                {
                    btn.PlayOut();
                }
            }

            if (isUnSelect)
            {
                // Clearing the selection to -1 makes the UpdateTargetMarker call at the end only
                // hide markers. isUpdateSlideUIOnUnSelect false leaves the order indicator as it
                // is.
                m_InputData.SelectCommandIndex = -1;

                if (isUpdateSlideUIOnUnSelect)
                {
                    BattleOrderIndicator order = m_BattleUI.GetOrder();
                    order.SetFrames(m_Order, 0, BattleOrderIndicator.eMoveType.Immediate);
                }

                m_BattleUI.SetAllCommandButtonNotSelect();

                m_BattleUI.GetDescription().SetText(string.Empty);

                m_BattleUI.AppearOwnerImage();

                UpdateTargetMarker(BattleDefine.eJoinMember.None);
            }
        }

        /// <summary>
        /// 指定のコマンドボタンを選択状態にします.
        /// </summary>
        /// <param name="commandIndex"></param>
        private void SelectCommandButton(int commandIndex, bool isUpdateOrder = true)
        {
            // Stores the selection, then finds the frame from which the order indicator should
            // redraw. With isUpdateOrder, BattleCommandParser.UpdateOrder reorders m_Order and
            // returns that index. Otherwise the search runs from the last frame down and takes the
            // highest-index frame owned by the acting character, and it stays 0 if there is none.
            m_InputData.SelectCommandIndex = commandIndex;

            CharacterHandler ownerChara = m_Order.GetFrameOwnerAt(0);
            int resetIndex = 0;
            if (isUpdateOrder)
            {
                resetIndex = BattleCommandParser.UpdateOrder(m_Order, m_InputData.SelectCommandIndex);
            }
            else
            {
                for (int i = m_Order.GetFrameNum() - 1; i >= 0; --i)
                {
                    BattleOrder.FrameData frame = m_Order.GetFrameDataAt(i);
                    if (frame.CompareOwnerCharaOnly(ownerChara))
                    {
                        resetIndex = i;
                        break;
                    }
                }
            }

            BattleCommandData commandData = ownerChara.CharaBattle.GetCommandDataAt(m_InputData.SelectCommandIndex);

            // Adjusts the owner's target index for the command's target type before
            // UpdateTargetMarker runs below, so markers use the adjusted single target.
            BattleCommandParser.OptimizeTargetIndex(ownerChara, commandData.MainSkillTargetType);

            BattleOrderIndicator order = m_BattleUI.GetOrder();
            order.SetEnableRender(true);
            // Selecting animates the indicator from resetIndex.
            order.SetFrames(m_Order, resetIndex, BattleOrderIndicator.eMoveType.Selecting);

            // Only a player-owned actor gets target markers, the owner image and the skill detail
            // text; otherwise the description is cleared.
            if (ownerChara.CharaBattle.MyParty.IsPlayerParty)
            {
                UpdateTargetMarker(BattleDefine.eJoinMember.None);
                m_BattleUI.SetOwnerImage(ownerChara.CharaParam.CharaID, true);
                m_BattleUI.AppearOwnerImage();

                m_BattleUI.GetDescription().SetText(commandData.SkillParam.m_SkillDetail);
            }
            else
            {
                m_BattleUI.GetDescription().SetText(string.Empty);
            }
        }

        /// <summary>
        /// コマンドボタンの選択中の表示を切り替える.
        /// </summary>
        /// <param name="commandIndex"></param>
        private void OnChangeCommandButton(int commandIndex, bool isSilence)
        {
            // Selection always happens first, even for a silenced skill; silence only adds a
            // notice naming the owner.
            SelectCommandButton(commandIndex);

            if (isSilence)
            {
                CharacterHandler ownerChara = m_Order.GetFrameOwnerAt(0);
                m_BattleUI.GetBattleMessage().SetMessage(
                  String.Format(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeSilence, ownerChara.GetNickName())));
            }

            // チュートリアル.
            // 属性説明.
            BattleTutorial.eSeq seq = m_Tutorial.GetSeq();
            // In the swipe tutorial step, once the button history check passes, the tutorial
            // message is cleared. Then the tutorial highlight is turned off on each button in the
            // history and the element tips window is opened.
            if (seq == BattleTutorial.eSeq._03_WAVE_IDX_0_SWIPE)
            {
                if (m_Tutorial.JudgeCommandBtnIndexHistory())
                {
                    TutorialMessage tutorialMsg = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage;
                    tutorialMsg.Clear();

                    // チュートリアル終了したので、先ほどまで表示していたコマンドボタンの背面を塞ぎます
                    int[] btnIndexHistory = m_Tutorial.NeedCommandBtnIndexHistory;
                    for (int i = 0; i < btnIndexHistory.Length; i++)
                    {
                        CommandButton commandButton = m_BattleUI.GetCommandButton(btnIndexHistory[i]);
                        if (commandButton != null)
                        {
                            TutorialTarget target = ((MonoBehaviour)commandButton).GetComponent<TutorialTarget>();
                            if (target != null)
                            {
                                target.SetEnable(false);
                            }
                        }
                    }

                    GameSystem inst = SingletonMonoBehaviour<GameSystem>.Inst;
                    inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.BTL_ELEMENT, OnCompleteTutorialTipsWindow, OnOpenedTutorialTipsWindow);
                }
            }
        }

        /// <summary>
        /// コマンドボタン選択決定のイベントをバトルに通知する.
        /// </summary>
        /// <param name="newCommandIndex"></param>
        private void OnClickCommandButton(int newCommandIndex)
        {
            // In the element-tips step a tap is ignored entirely and no command is decided. In the
            // three attack steps the message is cleared, button 0's canvas is detached and the
            // tutorial advances before the decision. Every other step decides directly.
            BattleTutorial.eSeq seq = m_Tutorial.GetSeq();
            switch (seq)
            {
                case BattleTutorial.eSeq._04_WAVE_IDX_0_TIPS_ELEMENT:
                    return;
                case BattleTutorial.eSeq._01_WAVE_IDX_0_ATK:
                case BattleTutorial.eSeq._06_WAVE_IDX_0_ATK_AFTER_TARGET:
                case BattleTutorial.eSeq._10_WAVE_IDX_1_ATK_AFTER_TIPS_STUN:
                    {
                        CommandButton oldBtn = m_BattleUI.GetCommandButton(0);
                        if (oldBtn != null)
                        {
                            TutorialMessage tutorialMsg = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage;
                            tutorialMsg.Clear();

                            // This always acts on button 0, the one those tutorial steps
                            // highlight.
                            UIUtility.DetachCanvasForChangeRenderOrder(((MonoBehaviour)oldBtn).gameObject, true);
                        }

                        m_Tutorial.ApplyNextSeq();
                        break;
                    }
            }

            m_InputData.InputCommand_Decide(); ;
        }

        /// <summary>
        /// フレンドボタンが押されたイベントを送る.
        /// </summary>
        private void OnClickFriendButton()
        {
            // タップしたらオートになってたら解除
            m_Option.SetIsAuto(false);
            // Tapping the friend button turns auto off before starting selection, and the UI flag
            // is read back from the option.
            m_BattleUI.SetAutoFlag(m_Option.GetIsAuto());

            InterruptFriendJoinSelect();
        }

        private bool OnJudgeInterruptFriendJoinSelect()
        {
            // Vetoes the friend join when the member in the selected interrupt slot has Isolation,
            // and shows a notice with that member's nickname. That slot is dereferenced directly,
            // so it is expected to hold a member.
            CharacterHandler playerCh = PlayerParty.GetMember(m_InputData.InterruptJoin);
            if(playerCh.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Isolation) == true)
            {
                string noticeStr = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeIsolation, playerCh.GetNickName());
                m_BattleUI.GetBattleMessage().SetMessage(noticeStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 割り込みフレンド選択決定のイベントをバトルに通知する.
        /// </summary>
        private void OnDecideInterruptFriendJoinSelect()
        {
            m_InputData.InputInterruptFriend_Decide();
        }

        /// <summary>
        /// 割り込みフレンド選択取消のイベントをバトルに通知する.
        /// </summary>
        private void OnCancelInterruptFriendJoinSelect()
        {
            m_InputData.InputInterruptFriend_Cancel();
        }

        /// <summary>
        /// マスターボタンが押されたイベントを送る.
        /// </summary>
        private void OnMemberChange()
        {
            // Friend button input is disabled before the master input starts.
            m_BattleUI.GetFriendButton().SetEnableInput(false);
            m_InputData.InputMaster_Start();
        }

        /// <summary>
        /// メンバーウィンドウでメンバーが選択された.
        /// </summary>
        /// <param name="index"></param>
        private void OnSelectMemberChange(int index)
        {
            // Records the chosen member, then fills the recast of the frame-0 owner for the member
            // change. m_ExecutedMemberChange stays true until ExecRetry clears it.
            m_InputData.InputMemberChange_Decide(index);
            // リキャスト全開にする処理.
            CharacterHandler ownerChara = m_Order.GetFrameOwnerAt(0);
            ownerChara.CharaBattle.Param.MemberChangeRecastFull();
            m_ExecutedMemberChange = true;
        }
        
        /// <summary>
        /// メンバーウィンドウでキャンセルされた.
        /// </summary>
        private void OnCancelMemberChange()
        {
            // Cancelling the member window ends the master input that OnMemberChange started.
            m_InputData.InputMaster_Cancel();
        }

        /// <summary>
        /// マスタースキル選択時.
        /// </summary>
        private void OnSelectMasterSkill(int masterSkillIndex, BattleDefine.eJoinMember singleTargetIndex)
        {
            // Passes the chosen master skill and its single target straight to the input data.
            m_InputData.InputMasterSkill_Decide(masterSkillIndex, singleTargetIndex);
        }
    }
}
