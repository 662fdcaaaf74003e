/*
 * Runs the friend (helper) interrupt and return swaps, touch-driven target selection, party
 * placement for wave entry and exit, and render sorting during battle and special skill scenes.
 * Each swap is split into a step that starts a move and a polling method that reports when it is
 * finished: send the outgoing member to the bench, prepare the incoming one, move it in, then swap
 * party slots and rebuild the battle order. The interrupt slot comes from
 * m_InputData.InterruptJoin, and BSD holds friend usage and remaining turns. RequestSort only
 * raises m_IsRequestSort; UpdateSort does the work once and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Star
{
    /// <summary>
    /// バトルの中核システム.
    /// </summary>
    public partial class BattleSystem : MonoBehaviour
    {
        /// <summary>
        /// フレンドによる割り込み行動が発生した際の現在のメインステップの状態をリターン.
        /// </summary>
        private eMainStep ReturnFromCancelInterruptFriend()
        {
            // The selected command index is read before the Reset below clears it. A value of -1
            // means nothing was selected, so it falls back to 0 to give the command UI restore a
            // valid index.
            int selectCmdIndex = this.m_InputData.SelectCommandIndex;
            if (selectCmdIndex == -1) selectCmdIndex = 0;   // 念のため.

            // Reset must come after the index is captured, or the restored selection would be
            // lost.
            this.m_InputData.Reset();   // 入力情報リセット.

            // フレンドボタンのロック解除.
            this.m_BattleUI.GetFriendButton().SetEnableInput(BSD.FrdUsed == false);

            // キャラクター
            this.m_BattleUI.AppearOwnerImage();
            // Picks the main step to resume from the situation in which the interrupt started. Any
            // situation not handled here falls through to None.
            switch (this.m_InterruptFriendOccurredSituation)
            {
                // タップ入力待ち状態で発生.
                case eInterruptFriendOccurredSituation.OrderSliding:
                    {
                        // Redraws the order indicator from frame 0 with no slide animation, so it
                        // shows only the current turn order.
                        Star.UI.Battle.BattleOrderIndicator indiBattleOrder = this.m_BattleUI.GetOrder();
                        indiBattleOrder.SetFrames(this.m_Order, 0, Star.UI.Battle.BattleOrderIndicator.eMoveType.Immediate); // 現時点での行動順フレーム情報のみ.

                        // In the order-sliding case, touch retargeting is disabled and the friend
                        // button is locked again, even though it was just unlocked above. Control
                        // then goes back to OrderCheck.
                        this.IsEnableTouchChangeTarget = false;                                                                                                     // タッチによるターゲット変更を不可に.
                        this.m_BattleUI.GetFriendButton().SetEnableInput(false);   // フレンドボタンのロック.
                        return eMainStep.OrderCheck;
                    }

                // コマンド入力中で発生.
                case eInterruptFriendOccurredSituation.CommandInput:
                    {
                        // In the command-input case, command input restarts and the saved index is
                        // selected again, so the player returns to the command they had chosen.
                        this.m_BattleUI.StartCommandInput();            // コマンド操作の開始.
                        this.m_BattleUI.SetCommandButtonSelecting(selectCmdIndex);   // コマンド入力インデックスから、コマンドUIを表示.
                        this.SelectCommandButton(selectCmdIndex, true);         // 選択処理.
                        this.SetTurnOwnerMarker(true);

                        return eMainStep.CommandInput_Wait;
                    }
            }

            // Reached only for situations that neither case handles.
            return eMainStep.None;
        }

        /// <summary>
        /// タッチによるフレンド割り込み時のメンバー更新.
        /// </summary>
        private void UpdateTouchChangeInterruptFriedJoin()
        {
            //-------------------------
            //  入力制限中.
            if (this.IsEnableTouchChangeTarget == false) return;
            //-------------------------

            List<CharacterHandler> friendGroup = this.PlayerParty.GetJoinMembers(true);

            // Only touch slot 0 in its Began phase counts, so a held finger does not retarget on
            // every frame.
            InputTouch.TOUCH_INFO tinfo = InputTouch.Inst.GetInfo(0);
            if (tinfo.m_bAvailable && tinfo.m_TouchPhase == TouchPhase.Began)
            {
                RaycastHit hit;
                // The ray is cast at unlimited distance and only against the "Character" layer, so
                // background colliders cannot take the tap.
                if (Physics.Raycast(this.m_MainCamera.ScreenPointToRay(tinfo.m_CurrentPos), out hit, float.PositiveInfinity, LayerMask.GetMask("Character")))
                {
                    // A collider on an object without a CharacterHandler gives null and is
                    // ignored.
                    CharacterHandler hitChara = hit.transform.gameObject.GetComponent<CharacterHandler>();
                    if (hitChara != null)
                    {
                        // プレイヤーのパーティじゃなかった場合.
                        if (hitChara.CharaBattle.MyParty.IsPlayerParty == false) return;

                        // 死亡していた場合.
                        if (hitChara.CharaBattle.Param.IsDead()) return;

                        // Only a living member of the player party gets this far. Its join slot
                        // becomes the marked member to be swapped out for the friend.
                        this.UpdateTargetMarkerOnInterruptFriend(hitChara.CharaBattle.Join);
                    }
                }
            }
        }

        /// <summary>
        /// フレンドの割り込み行動の状態を確定させる.
        /// </summary>
        private void ExecInterruptFriend()
        {
            // Marks the friend as used, which keeps the friend button locked wherever its input is
            // set from BSD.FrdUsed == false. FrdUseCount goes up by one on each call.
            this.BSD.FrdUsed = true;
            this.BSD.FrdUseCount++;
            CharacterHandler frdChara = this.PlayerParty.GetFriend();
            // The number of turns the friend stays on the field comes from the battle define
            // table. Registered friends and unregistered helpers read different entries.
            if (frdChara.FriendType == CharacterDefine.eFriendType.Registed)
            {
                // 登録フレンドの場合.
                this.BSD.FrdRemainTurn = (int)BattleUtility.DefVal(eBattleDefineDB.RegistedFriendTurn);
            }
            else
            {
                // 未登録助っ人の場合.
                this.BSD.FrdRemainTurn = (int)BattleUtility.DefVal(eBattleDefineDB.UnregistedFriendTurn);
            }
            // Hides every target marker once the interrupt is committed.
            this.m_BattleUI.SetTargetMarkerAllEnableRender(false);
        }

        /// <summary>
        /// フレンドの割り込み行動のために、メンバー入れ替え.
        /// </summary>
        private void ChangePlayerJoinMember_GotoBenchOnInterruputFriend()
        {
            // The member to swap out sits in the slot chosen by touch. If that slot is empty or
            // the member is dead, no bench move is started.
            CharacterHandler currentMember = this.PlayerParty.GetMember(this.m_InputData.InterruptJoin);
            if (currentMember == null) return;
            if (currentMember.CharaBattle.Param.IsDead()) return;

            // ベンチに引っ込む移動.
            ChangePlayerJoinMember_GotoBenchMove(currentMember);
        }
        /// <summary>
        /// フレンドの割り込み行動のために、引っ込む行動が完了しているか.
        /// </summary>
        private bool IsCompleteGotoBenchOnInterruputFriend()
        {
            // Uses the same null and dead checks as the start step, so a member whose move never
            // started is reported as complete instead of holding up the poll.
            CharacterHandler currentMember = this.PlayerParty.GetMember(this.m_InputData.InterruptJoin);
            if (currentMember == null) return true;
            if (currentMember.CharaBattle.Param.IsDead()) return true;

            return currentMember.CharaBattle.IsArrivalOutToPos();
        }
         
        /// <summary>
        /// フレンドの行動割り込みのために、登場行動のための準備.
        /// </summary>
        private bool ChangePlayerJoinMember_GotoJoinOnInterruputFriend()
        {
            // The bench-to-field move starts only once the friend is fully prepared, and then the
            // method returns true. Until then each call requests preparation again and returns
            // false, so the caller keeps calling.
            CharacterHandler frdChara = this.PlayerParty.GetFriend();
            if (frdChara != null)
            {
                if (frdChara.IsDonePreparePerfect() == true)
                {
                    ChangePlayerJoinMember_GotoJoinMove(frdChara, (int)this.m_InputData.InterruptJoin);
                    return true;
                }
                else
                {
                    frdChara.PrepareWithoutResourceSetup(false);
                }
            }
            return false;
        }
        /// <summary>
        /// 入れ替え対象キャラクターのセットアップが終了したかどうか.
        /// </summary>
        private bool IsDonePrepareChangePlayerJoinMember_GotoJoinOnInterruputFriend()
        {
            // A missing friend counts as prepared, so this check does not block the flow.
            CharacterHandler frdChara = this.PlayerParty.GetFriend();
            if (frdChara != null)
            {
                return frdChara.IsDonePreparePerfect();
            }
            return true;
        }

        /// <summary>
        /// フレンドの割り込み行動のために、登場行動が完了しているか.
        /// </summary>
        private bool IsCompleteGotoJoinOnInterruputFriend()
        {
            CharacterHandler frdChara = this.PlayerParty.GetFriend();
            if (frdChara == null) return true;
            // The friend has arrived when its move-to flag has cleared.
            return frdChara.CharaBattle.IsMoveTo == false;
        }

        /// <summary>
        /// 交代対象のメンバーの入れ替え(コマンド入力中にフレンドで割り込み発生).
        /// </summary>
        private void ChangePlayerJoinMemberOnInterruputFriend()
        {
            // The outgoing slot is the interrupt slot, and the incoming member comes from the
            // Bench_Friend slot.
            BattleDefine.eJoinMember currentJoin = this.m_InputData.InterruptJoin;
            BattleDefine.eJoinMember nextJoin = BattleDefine.eJoinMember.Bench_Friend;

            CharacterHandler currentMember = this.PlayerParty.GetMember(currentJoin);
            // Both handlers are fetched before the swap, so nextMember is the friend and
            // currentMember is the member leaving the field.
            CharacterHandler nextMember = this.PlayerParty.GetMember(nextJoin);
            if (currentMember != null)
            {
                // 交代退場対象は非表示に.
                currentMember.SetEnableRender(false);
            }

            // After this swap the friend holds currentJoin and the outgoing member sits in
            // Bench_Friend.
            this.PlayerParty.ChangeJoinMember(currentJoin, nextJoin);   // 現在のメンバーと助っ人メンバーを入れ替え.

            //-----------------------------

            // 現在行動をフレームに更新.
            BattleOrder.FrameData frdCurrent = this.m_Order.GetFrameDataAt(0);
            CharacterHandler frdCurrentOwner = frdCurrent.m_Owner;
            this.m_Order.RemoveFrameData(BattleOrder.eFrameType.Chara, frdCurrentOwner, false);

            this.m_Order.RemoveFrameData(BattleOrder.eFrameType.Chara, currentMember, false);

            this.m_Order.InsertFrameData(0, BattleOrder.eFrameType.Chara, nextMember, 0.0f);
            // Example: if owner A leads and B is swapped for friend F, F goes to index 0 and A to
            // index 1, so F acts now and A acts next. If A itself was swapped out, only F is
            // inserted.
            if (frdCurrentOwner != currentMember)this.m_Order.InsertFrameData(1, BattleOrder.eFrameType.Chara, frdCurrentOwner, 0.0f);

            // Saves the rebuilt frames so later order updates start from this arrangement.
            this.m_Order.SaveFrames();

            //-----------------------------

            // UIの更新.
            this.UpdateUIPlayerStatus(currentJoin, 1, false, false);

            this.SetTurnOwnerMarker(true);  // ターン実行者マーカーを更新.

            this.m_InputData.Reset();   // 入力情報リセット.

            // Unlike the order-sliding return, this path hands control straight to command input
            // for the friend, so touch retargeting and command buttons are enabled here.
            this.IsEnableTouchChangeTarget = true;                                                                                            // タッチによるターゲット変更を可能に.
            this.m_BattleUI.StartCommandInput();                                                                                                // コマンド操作の開始.
            this.m_BattleUI.GetFriendButton().SetEnableInput(this.BSD.FrdUsed == false);                   // フレンドボタンのロック解除.

            // 現在インデックスを選択状態に.
            this.SetupCommandButton(false,true);

            // コマンド入力を選択状態に.
            int nextSelectIndex = 0;
            // Selects the first command of the new turn owner. SetupCommandButton has already
            // refreshed the buttons for the friend.
            this.m_BattleUI.SetCommandButtonSelecting(nextSelectIndex);
            this.SelectCommandButton(nextSelectIndex, true);

            // トップエリアUI再生.
            this.m_BattleUI.PlayInTopUI();

            // The same voice line is played whether or not the wave is a warning wave.
            if (this.IsWarningWave() == false)
            {
                // 通常ウェーブ.
                nextMember.PlayVoice(eSoundVoiceListDB.voice_401, 1.0f);
            }
            else
            {
                // 警告ウェーブ.
                nextMember.PlayVoice(eSoundVoiceListDB.voice_401, 1.0f);
            }
        }

        /// <summary>
        /// 交代呼び出し行動.
        /// </summary>
        private bool CalcGoBackFriend()
        {
            // m_IsGoBackFriendCheck, set below, makes every later call return false until the flag
            // is cleared, so turns are counted once per check.
            if (this.m_IsGoBackFriendCheck == true) return false;

            BattleOrder.FrameData orderFrame = this.m_Order.GetFrameDataAt(0);

            // Only a character frame whose owner is the friend counts down the friend's turns.
            // Battles whose waves are all cleared are also skipped.
            if (orderFrame.IsCharaType == false) return false;                  // キャラでなければ.

            if (orderFrame.m_Owner.IsFriendChara == false) return false;        // フレンドでなければ.

            // ウェーブが全て終了している.
            if (this.CheckClearAllWave() == true) return false;

            this.m_IsGoBackFriendCheck = true;

            // Example with FrdRemainTurn at 3: it goes 3→2 and 2→1, returning false both times,
            // then 1→0 returns true to start the return swap.
            this.BSD.FrdRemainTurn--;

            if (BSD.FrdRemainTurn > 0) return false;

            return true;
        }

        /// <summary>
        /// フレンドをベンチに引っ込ませる.
        /// </summary>
        private void ChangePlayerJoinMember_GotoBenchOnGoBackFriend()
        {
            // The friend goes to the bench only if it is present and alive. Otherwise no move is
            // started.
            CharacterHandler getFriend = this.PlayerParty.GetFriend();
            if (getFriend == null) return;
            if (getFriend.CharaBattle.Param.IsDead()) return;

            // ベンチに引っ込む移動.
            ChangePlayerJoinMember_GotoBenchMove(getFriend);
        }

        /// <summary>
        /// Mirrors the start step's null and dead checks, so a skipped move is reported as
        /// complete.
        /// </summary>
        private bool IsCompleteGotoBenchOnGoBackFriend()
        {
            CharacterHandler getFriend = this.PlayerParty.GetFriend();
            if (getFriend == null) return true;
            if (getFriend.CharaBattle.Param.IsDead()) return true;
            return getFriend.CharaBattle.IsArrivalOutToPos();
        }

        /// <summary>
        /// Bench_Friend now holds the member that was swapped out for the friend. That member is
        /// brought back into the slot the friend currently occupies.
        /// </summary>
        private bool ChangePlayerJoinMember_GotoJoinOnGoBackFriend()
        {
            CharacterHandler frdChara = this.PlayerParty.GetMember(BattleDefine.eJoinMember.Bench_Friend);
            if (frdChara == null) return false;
            // A dead benched member is not brought back, and the method returns false.
            if (frdChara.CharaBattle.Param.IsDead()) return false;   // 念のため.

            CharacterHandler currentChara = this.PlayerParty.GetFriend();
            if (currentChara == null) return false;

            // As with the friend's entry, the move starts only once the member is fully prepared.
            // Otherwise preparation is requested and false is returned, so the caller retries.
            if (frdChara.IsDonePreparePerfect() == true)
            {
                ChangePlayerJoinMember_GotoJoinMove(frdChara, (int)currentChara.CharaBattle.Join);
                return true;
            }
            else
            {
                frdChara.PrepareWithoutResourceSetup(false);
            }
            return false;
        }
        /// <summary>
        /// A missing benched member counts as prepared.
        /// </summary>
        private bool IsDonePrepareChangePlayerJoinMember_GotoJoinOnGoBackFriend()
        {
            CharacterHandler frdChara = this.PlayerParty.GetMember(BattleDefine.eJoinMember.Bench_Friend);
            if (frdChara != null)
            {
                return frdChara.IsDonePreparePerfect();
            }

            return true;
        }
        /// <summary>
        /// The returning member has arrived when its move-to flag clears. An empty bench slot
        /// counts as arrived.
        /// </summary>
        private bool IsCompleteGotoJoinOnGoBackFriend()
        {
            CharacterHandler frdChara = this.PlayerParty.GetMember(BattleDefine.eJoinMember.Bench_Friend);
            if (frdChara == null) return true;
            return ((frdChara.CharaBattle.IsMoveTo == false));
        }

        /// <summary>
        /// 交代対象のメンバーの入れ替え.
        /// </summary>
        private void ChangePlayerJoinMemberOnGoBackFriend()
        {
            // The friend's current join slot is the slot to swap. nextMember is read before the
            // swap, so it is the benched member coming back.
            CharacterHandler callFrdChara = this.PlayerParty.GetFriend();

            BattleDefine.eJoinMember currentJoin = callFrdChara.CharaBattle.Join;
            BattleDefine.eJoinMember nextJoin = BattleDefine.eJoinMember.Bench_Friend;

            CharacterHandler currentMember = this.PlayerParty.GetMember(currentJoin);
            CharacterHandler nextMember = this.PlayerParty.GetMember(nextJoin);
            if (currentMember != null)
            {
                // 交代退場対象は非表示に.
                currentMember.SetEnableRender(false);
            }

            // 入れ替え
            this.PlayerParty.ChangeJoinMember(currentJoin, nextJoin);

            // Resets the command button selection to the first command.
            int nextSelectIndex = 0;
            this.m_BattleUI.SetCommandButtonSelecting(nextSelectIndex);

            // If the returning member is alive, every order frame owned by the friend is handed to
            // it, so it keeps the friend's place in the turn order.
            if (nextMember != null && nextMember.CharaBattle.Param.IsDead() == false)
            {
                // 全オーダー更新.
                int num = this.m_Order.GetFrameNum();
                for (int i = 0; i < num; i++)
                {
                    BattleOrder.FrameData frdData = this.m_Order.GetFrameDataAt(i);
                    if (frdData.CompareOwnerCharaOnly(currentMember))
                    {
                        // 現時点の交代対象と同じであれば入れ替える.
                        frdData.m_Owner = nextMember;
                    }
                }
                // The status argument is 1 here and 0 in the removal branch. This is the only
                // difference between the two status updates.
                this.UpdateUIPlayerStatus(currentJoin, 1, false, false);
                
                Star.UI.Battle.BattleOrderIndicator indiBattleOrder = this.m_BattleUI.GetOrder();
                indiBattleOrder.SetEnableRender(true);
                // The indicator keeps its current selection and refreshes without animation.
                indiBattleOrder.SetFrames(this.m_Order, indiBattleOrder.SelectingIndex, Star.UI.Battle.BattleOrderIndicator.eMoveType.Immediate);
            }
            else
            {
                // 全オーダーから除外更新.
                for (int i = this.m_Order.GetFrameNum() - 1; i >= 0; i--)
                {
                    BattleOrder.FrameData frdData = this.m_Order.GetFrameDataAt(i);
                    if (frdData.CompareOwnerCharaOnly(currentMember))
                    {
                        // 現時点の交代対象と同じであれば除外更新.
                        if (i != 0) this.m_Order.RemoveFrameDataAt(i);
                    }
                }
                this.UpdateUIPlayerStatus(currentJoin, 0, false, false);

                Star.UI.Battle.BattleOrderIndicator indiBattleOrder = this.m_BattleUI.GetOrder();
                indiBattleOrder.SetEnableRender(true);
                // After removal, the indicator slides from index 0 to close the gaps.
                indiBattleOrder.SetFrames(this.m_Order, 0, Star.UI.Battle.BattleOrderIndicator.eMoveType.Slide);
            }

            // Clears the skill description text and the owner portrait, because the turn owner has
            // changed.
            this.m_BattleUI.GetDescription().SetText(string.Empty);
            this.m_BattleUI.SetOwnerImage(-1, true);
        }

        /// <summary>
        /// Update target selection according to touch control.
        /// </summary>
        private void UpdateTouchChangeTargetIndex()
        {
            //-------------------------
            //  入力制限中.
            if (this.IsEnableTouchChangeTarget == false) return;

            //  キャラ未選択.
            if (this.m_InputData.SelectCommandIndex == -1) return;
            //-------------------------

            InputTouch.TOUCH_INFO tinfo = InputTouch.Inst.GetInfo(0);
            // Same tap detection as the friend interrupt: slot 0, Began phase, "Character" layer
            // only. Dead characters are rejected.
            if (tinfo.m_bAvailable && tinfo.m_TouchPhase == TouchPhase.Began)
            {
                RaycastHit hit;
                if (Physics.Raycast(this.m_MainCamera.ScreenPointToRay(tinfo.m_CurrentPos), out hit, float.PositiveInfinity, LayerMask.GetMask("Character")))
                {
                    CharacterHandler hitChara = hit.transform.gameObject.GetComponent<CharacterHandler>();
                    // 死亡はNG.
                    if (hitChara != null && hitChara.CharaBattle.Param.IsDead() == false)
                    {
                        // Retargeting applies only while a player-party character's frame leads
                        // the order.
                        BattleOrder.FrameData frameData = this.m_Order.GetFrameDataAt(0);
                        if (frameData.IsCharaType == false) return;

                        CharacterHandler frontOwner = frameData.m_Owner;    // 現在順番の主.

                        // 現在順番の主がプレイヤーのパーティじゃなかった場合.
                        if (frontOwner.CharaBattle.MyParty.IsPlayerParty == false) return;

                        // The skill target type of the selected command decides which side can be
                        // tapped.
                        BattleCommandData cmdData = frontOwner.CharaBattle.GetCommandDataAt(this.m_InputData.SelectCommandIndex);

                        bool isUpdate = false;
                        // TgtSingle accepts only characters from the other party, and MySingle
                        // only the owner's own party. Any other target type leaves isUpdate false,
                        // so nothing changes.
                        switch (cmdData.MainSkillTargetType)
                        {
                        case eSkillTargetType.TgtSingle:
                            if (hitChara.CharaBattle.MyParty != frontOwner.CharaBattle.MyParty)
                            {
                                // ここから特殊処理.

                                BattleTutorial.eSeq tutoSeq = this.m_Tutorial.GetSeq();
                                // During this tutorial step, only the enemy in the slot the
                                // tutorial names is accepted. Tapping any other enemy breaks out
                                // with no update.
                                if (tutoSeq == BattleTutorial.eSeq._05_WAVE_IDX_0_TARGET)
                                {
                                    if (this.m_Tutorial.GetSingleTargetIndex() != hitChara.CharaBattle.Join) break;
                                    // ここまで.

                                    for (BattleDefine.eJoinMember i = BattleDefine.eJoinMember.Join_1; i <= BattleDefine.eJoinMember.Join_3; i++)
                                    {
                                        CharacterHandler memberEnemy = null;
                                        memberEnemy = this.EnemyParty.GetMember((BattleDefine.eJoinMember)i);
                                        if (memberEnemy != null) memberEnemy.CharaBattle.ResetMeshColor();

                                        CharacterHandler memberPlayer = null;
                                        memberPlayer = this.PlayerParty.GetMember((BattleDefine.eJoinMember)i);
                                        if (memberPlayer != null) memberPlayer.CharaBattle.ResetMeshColor();
                                    }

                                    m_BattleBG.ResetColor();

                                    this.m_BattleUI.SetEnableInput(true);

                                    Star.UI.TutorialMessage tutoMessage = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage;

                                    // Points the tutorial arrow at the first command button. The
                                    // button is lifted one sorting order above the dark tutorial
                                    // overlay so it stays visible and tappable.
                                    Star.UI.Battle.CommandButton cmdButton = this.m_BattleUI.GetCommandButton(0);
                                    if (cmdButton != null)
                                    {
                                        tutoMessage.Open(eTutorialMessageListDB.BTL_ATTACK_AFTER_ENEMY_TAP);
                                        tutoMessage.SetEnableArrow(true);
                                        tutoMessage.SetArrowPosition(cmdButton.CacheTransform.position);
                                        tutoMessage.SetArrowDirection(Star.UI.TutorialMessage.eArrowDirection.LeftTop);

                                        UIUtility.AttachCanvasForChangeRenderOrder(cmdButton.gameObject, tutoMessage.GetDarkCanvasSortingOrder() + 1);
                                    }

                                    // Advances the tutorial only after a correct tap.
                                    this.m_Tutorial.ApplyNextSeq();
                                }

                                this.UpdateTargetMarker(hitChara.CharaBattle.Join);
                                isUpdate = true;
                            }
                            break;
                        case eSkillTargetType.MySingle:
                            if (hitChara.CharaBattle.MyParty == frontOwner.CharaBattle.MyParty)
                            {
                                this.UpdateTargetMarker(hitChara.CharaBattle.Join);
                                isUpdate = true;
                            }
                            break;
                        }
                        if (isUpdate == true)
                        {
                            // Recomputes the order for the newly targeted command and gets back
                            // the frame index that the indicator should mark as selected.
                            int frdIdx = BattleCommandParser.UpdateOrder(this.m_Order, this.m_InputData.SelectCommandIndex, false);
                            Star.UI.Battle.BattleOrderIndicator indiBattleOrder = this.m_BattleUI.GetOrder();
                            indiBattleOrder.SetFrames(this.m_Order, frdIdx, Star.UI.Battle.BattleOrderIndicator.eMoveType.Selecting);
                        }

                        // The touch voice plays only for commands that target enemies, and it
                        // stays silent during the targeting tutorial step.
                        bool isPlayCharaTouchVoice = cmdData.MainSkillTargetType == eSkillTargetType.TgtSingle || cmdData.MainSkillTargetType == eSkillTargetType.TgtAll;

                        // 特殊処理.
                        BattleTutorial.eSeq seq = this.m_Tutorial.GetSeq();
                        if (seq == BattleTutorial.eSeq._05_WAVE_IDX_0_TARGET) isPlayCharaTouchVoice = false;

                        // キャラタッチボイス.
                        if (isPlayCharaTouchVoice == true) hitChara.CharaBattle.PlayCharaTouchVoice();
                    }
                }
            }
        }

        /// <summary>
        /// 一斉攻撃用のターゲット変更処理.
        /// </summary>
        private void UpdateTouchChangeTargetIndexOnTogetherAttack()
        {
            //-------------------------
            //  入力制限中.
            if (this.IsEnableTouchChangeTarget == false) return;

            // No together-attack participants means there is nothing to retarget.
            List<BattleDefine.eJoinMember> togetherOrder = this.m_Order.CalcTogetherAttackDefaultOrders();
            if (togetherOrder.Count <= 0) return;

            List<CharacterHandler> attackerList = this.PlayerParty.GetMembers(togetherOrder);

            bool isExistAttack = false;

            // Retargeting is allowed only if at least one participant's unique skill targets a
            // single enemy. All-target or ally skills alone do not enable it.
            for (int i = 0; i < attackerList.Count; i++)
            {
                BattleCommandData commandData = attackerList[i].CharaBattle.GetUniqueSkillCommandData();
                switch (commandData.MainSkillTargetType)
                {
                    case eSkillTargetType.TgtSingle:
                        {
                            isExistAttack = true;
                            break;
                        }
                    default:
                        break;
                }
            }

            if (isExistAttack == false) return;
            //-------------------------

            InputTouch.TOUCH_INFO tinfo = InputTouch.Inst.GetInfo(0);
            if (tinfo.m_bAvailable && tinfo.m_TouchPhase == TouchPhase.Began)
            {
                RaycastHit hit;
                if (UnityEngine.Physics.Raycast(this.m_MainCamera.ScreenPointToRay(tinfo.m_CurrentPos), out hit, float.PositiveInfinity, LayerMask.GetMask("Character")))
                {
                    CharacterHandler hitChara = hit.transform.gameObject.GetComponent<CharacterHandler>();
                    // 死亡はNG.
                    if (hitChara != null && hitChara.CharaBattle.Param.IsDead() == false)
                    {
                        // The same lead-frame checks as normal targeting. Only the opposing party
                        // can be tapped, and the marker update is called with true for the
                        // together attack.
                        BattleOrder.FrameData frameData = this.m_Order.GetFrameDataAt(0);
                        if (frameData.IsCharaType == false) return;

                        CharacterHandler frontOwner = frameData.m_Owner;    // 現在順番の主.

                        // 現在順番の主がプレイヤーのパーティじゃなかった場合.
                        if (frontOwner.CharaBattle.MyParty.IsPlayerParty == false) return;

                        if (hitChara.CharaBattle.MyParty != frontOwner.CharaBattle.MyParty)
                        {
                            this.UpdateTargetMarker(hitChara.CharaBattle.Join, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// パーティを配置.
        /// </summary>
        private void InitPlacementParty(bool isBackStart = true)
        {
            // 味方.
            BattlePosLocator posLocator = null;
            posLocator = this.m_PosLocator_Player;

            // Slots 0 to 5 are scanned. Only the first three are placed on the field; the rest are
            // parked out of view.
            for (int i = 0; i < 6; i++)
            {
                CharacterHandler member = this.PlayerParty.GetMember((BattleDefine.eJoinMember)i);
                if (member == null) continue;
                // Idle start is staggered by slot: slot i waits POST_COMMAND_EXE_WAIT_TIME × i.
                float flame = BattleSystem.POST_COMMAND_EXE_WAIT_TIME * i;
                // A front-slot member that is not fully dead is placed and shown. isBackStart
                // chooses the back locator, for a later entry move, or the battle position itself.
                if (i < 3 && member.CharaBattle.Param.GetDeadDetail() != BattleDefine.eDeadDetail.Dead_Complete)
                {
                    if (isBackStart == true)
                    {
                        member.CacheTransform.localPosition = posLocator.GetBackLocatorPos(i);  // 後ろ位置から.
                    }
                    else
                    {
                        member.CacheTransform.localPosition = posLocator.GetLocatorPos(i);  // 戦闘位置から.
                    }
                    member.CacheTransform.SetParent(this.m_ObjRoot, false);
                    member.SetEnableRender(true);
                    member.CharaBattle.RequestIdleMode(0.0f, flame, false);
                }
                else
                {
                    // Bench and fully dead members are parked at y = 10 and hidden.
                    member.CacheTransform.localPosition = new UnityEngine.Vector3(0.0f,10.0f,0.0f);
                    member.CacheTransform.SetParent(this.m_ObjRoot, false);
                    member.SetEnableRender(false);
                }
            }

            // 敵.
            int groupNum = this.EnemyParty.GetJoinCharaNum(false);
            // The enemy locator set is chosen by how many enemies joined. Example: 2 enemies
            // select m_PosLocator_Enemy[1].
            posLocator = this.m_PosLocator_Enemy[groupNum - 1];

            for (int i = 0; i < 6; i++)
            {
                CharacterHandler member = this.EnemyParty.GetMember((BattleDefine.eJoinMember)i);
                if (member == null) continue;
                float flame = BattleSystem.POST_COMMAND_EXE_WAIT_TIME * i;
                if (member.CharaBattle.Param.GetDeadDetail() != BattleDefine.eDeadDetail.Dead_Complete)
                {
                    member.CacheTransform.localPosition = posLocator.GetLocatorPos(i);
                    member.CacheTransform.SetParent(this.m_ObjRoot, false);
                    member.SetEnableRender(true);
                    member.CharaBattle.RequestIdleMode(0.0f, flame, false);
                }
                else
                {
                    // Fully dead enemies are parked at y = 999 and hidden.
                    member.CacheTransform.localPosition = new UnityEngine.Vector3(0.0f, 999.0f, 0.0f);
                    member.CacheTransform.SetParent(this.m_ObjRoot, false);
                    member.SetEnableRender(false);
                }
            }
        }

        /// <summary>
        /// パーティをインしてきます状態に.
        /// </summary>
        private void WaveInParty()
        {
            // 想定で前衛クラスを下がらせた位置を.
            BattlePosLocator posLocator = null;
            posLocator = this.m_PosLocator_Player;

            // 味方参加メンバー.
            for (int i = 0; i < 6; i++)
            {
                CharacterHandler member = this.PlayerParty.GetMember((BattleDefine.eJoinMember)i);
                if (member == null) continue;
                if (member.CharaBattle.Param.IsDead() == true) continue;   // 死亡していた場合はスルー.
                // Entry is staggered by 0.15 s per slot, so slot 2 starts 0.3 s after slot 0.
                float flame = 0.15f * i;
                if (i < 3)
                {
                    member.SetEnableRender(true);
                    member.CharaBattle.RequestInMode(flame);
                    // Each front member moves from its back locator to its battle position over
                    // 0.2 s, after its own delay.
                    member.CharaBattle.MoveToPositionTime(posLocator.GetBackLocatorPos(i), posLocator.GetLocatorPos(i), 0.2f, flame);
                }
                else
                {
                    // Living bench members are moved to y = 999, out of view, and put into idle.
                    member.CacheTransform.localPosition = new UnityEngine.Vector3(0.0f,999.0f,0.0f);
                    member.SetEnableRender(true);
                    member.CharaBattle.RequestIdleMode(0.0f, flame, false);
                }
            }
        }

        /// <summary>
        /// パーティのインが完了したかどうか.
        /// </summary>
        private bool IsCompleteWaveInParty()
        {
            // Checks join slots 0 to 2 of every party. Entry is complete only when none of them is
            // still moving.
            for (int i = 0; i < (int)BattleDefine.ePartyType.Num; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    CharacterHandler member = this.m_Parties[i].GetMember((BattleDefine.eJoinMember)j);
                    if (member == null) continue;
                    if (member.CharaBattle.IsMoveTo == true) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ウェーブアウトに遷移可能かどうか(死亡アニメ再生中のキャラがいないか).
        /// </summary>
        private bool CheckTransitWaveOut()
        {
            // Wave-out may begin only when no front character in any party is still playing its
            // death animation.
            for (int i = 0; i < (int)BattleDefine.ePartyType.Num; i++)
            {
                BattlePartyData party = this.m_Parties[i];
                for (int j = 0; j < 3; j++)
                {
                    BattleDefine.eJoinMember join = (BattleDefine.eJoinMember)j;
                    CharacterHandler member = party.GetMember(join);
                    if (member == null) continue;

                    // 死亡アニメ再生中.
                    if (member.CharaBattle.IsPlayingDeadAnim() == true) { return false; }
                }
            }
            return true;
        }

        /// <summary>
        /// パーティを外に移動.
        /// </summary>
        private void WaveOutPartyJoinOnlyFromCurrentPos()
        {
            // 想定で前衛クラスを下がらせた位置を.
            BattlePosLocator posLocator = null;
            posLocator = this.m_PosLocator_Player;

            // 味方参加メンバー.
            for (int i = 0; i < 3; i++)
            {
                CharacterHandler member = this.PlayerParty.GetMember((BattleDefine.eJoinMember)i);
                if (member == null) continue;
                if (member.CharaBattle.Param.IsDead() == true) continue;                                // 死亡していた場合はスキップ.

                // The exit target is the member's battle position shifted 3.6 left on x, keeping
                // its current z so the depth order does not jump.
                UnityEngine.Vector3 locPos = posLocator.GetLocatorPos((int)member.CharaBattle.Join);
                locPos.x -= 3.6f;
                locPos.z = member.CacheTransform.localPosition.z;   // Zは現在位置のまま.

                // Exits are staggered by 0.15 s per slot, like the wave-in.
                float flame = 0.15f * i;
                member.SetEnableRender(true);
                member.CharaBattle.RequestOutMode(locPos, flame, true);
            }
        }

        /// <summary>
        /// パーティの退場が完了したかどうか.
        /// </summary>
        private bool IsCompleteWaveOutParty()
        {
            // Exit is complete when no front slot in any party is still moving.
            for (int i = 0; i < (int)BattleDefine.ePartyType.Num; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    CharacterHandler member = this.m_Parties[i].GetMember((BattleDefine.eJoinMember)j);
                    if (member == null) continue;
                    if (member.CharaBattle.IsMoveTo == true) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Update sorting.
        /// </summary>
        public void RequestSort()
        {
            // Only raises the flag. The sort runs on the next UpdateSort call.
            m_IsRequestSort = true;
        }

        /// <summary>
        /// Update sorting of table.
        /// </summary>
        private void UpdateSort()
        {
            // Does nothing unless a sort was requested.
            if (m_IsRequestSort == false)
            {
                return;
            }
            // The jump scene takes priority over the unique skill scene. With neither scene
            // active, the normal battle sort is used.
            eSortMode sortMode = eSortMode.Default;
            if (m_DorrivikJumpScene != null)
            {
                sortMode = eSortMode.DorrivikJumpScene;
            }
            else if (m_UniqueSkillScene != null)
            {
                sortMode = eSortMode.UniqueSkillScene;
            }
            switch (sortMode)
            {
                case eSortMode.Default:
                    {
                        m_SortDatas.Clear();
                        // Default mode collects all six slots of both parties, then stable-sorts
                        // them by ascending world y, so ties keep party-then-slot order.
                        for (int groupIdx = 0; groupIdx < 2; ++groupIdx)
                        {
                            for (int joinIdx = 0; joinIdx < 6; ++joinIdx)
                            {
                                CharacterHandler tmp_CharaHndl = m_Parties[groupIdx].GetMember((BattleDefine.eJoinMember)joinIdx);
                                if (tmp_CharaHndl != null)
                                {
                                    m_SortDatas.Add(new SortData(tmp_CharaHndl.CacheTransform, tmp_CharaHndl, null, null));
                                }
                            }
                        }
                        Sort.StableSort(m_SortDatas, CompareSortData_CharaOnly);
                        for (int i = 0; i < m_SortDatas.Count; ++i)
                        {
                            if (m_SortDatas[i].m_CharaHndl != null)
                            {
                                // Each step down the list lowers the sorting order by 10 and
                                // pushes z 6 further. Example: at indexes 0, 1 and 2 the
                                // characters get sorting orders 0, −10 and −20 and z values 6, 12
                                // and 18.
                                m_SortDatas[i].m_CharaHndl.CharaAnim.SetSortingOrder(-(i * 10));
                                m_SortDatas[i].m_CharaHndl.CacheTransform.positionZ((i + 1) * 6.0f);
                            }
                        }
                    }
                    break;

                case eSortMode.DorrivikJumpScene:
                    {
                        m_SortDatas.Clear();
                        // Jump mode sorts the scene's characters and base renderers together in
                        // one list.
                        List<CharacterHandler> tmp_CharaHndls = m_DorrivikJumpScene.GetSortTargetCharaHndls();
                        if (tmp_CharaHndls != null)
                        {
                            for (int i = 0; i < tmp_CharaHndls.Count; ++i)
                            {
                                m_SortDatas.Add(new SortData(tmp_CharaHndls[i].CacheTransform, tmp_CharaHndls[i], null, null));
                            }
                        }

                        Renderer[] tmp_Renderers = m_DorrivikJumpScene.GetBaseObjectRenderers();
                        if (tmp_Renderers != null)
                        {
                            for (int i = 0; i < tmp_Renderers.Length; ++i)
                            {
                                m_SortDatas.Add(new SortData(tmp_Renderers[i].transform, null, tmp_Renderers[i], null));
                            }
                        }

                        // Sorted by descending z. The largest z gets sorting order 0, and each
                        // later entry gets one lower.
                        Sort.StableSort(m_SortDatas, CompareSortData_DorrivikJumpScene);
                        for (int i = 0; i < m_SortDatas.Count; ++i)
                        {
                            int sortingOrder = -(i);
                            if (m_SortDatas[i].m_CharaHndl != null)
                            {
                                m_SortDatas[i].m_CharaHndl.CharaAnim.SetSortingOrder(sortingOrder);
                            }
                            else
                            {
                                m_SortDatas[i].m_Render.sortingOrder = sortingOrder;
                            }
                        }
                        // Sets the scene's base objects to sorting order 1 after the per-entry
                        // orders are assigned.
                        m_DorrivikJumpScene.SetBaseObjectSortingOrder(1);
                    }
                    break;

                case eSortMode.UniqueSkillScene:
                    {
                        m_SortDatas.Clear();
                        List<CharacterHandler> tmp_CharaHndls = m_UniqueSkillScene.GetSortTargetCharaHndls();
                        if (tmp_CharaHndls != null)
                        {
                            for (int i = 0; i < tmp_CharaHndls.Count; ++i)
                            {
                                m_SortDatas.Add(new SortData(tmp_CharaHndls[i].CacheTransform, tmp_CharaHndls[i], null, null));
                            }
                        }

                        // Unique-skill entries may be a character, a grouped character render or a
                        // plain renderer. Grouped entries carry no transform.
                        List<BattleUniqueSkillBaseObjectHandler.CharaRender> tmp_CharaRenders = m_UniqueSkillScene.GetCharaRenderCache();
                        if (tmp_CharaRenders != null)
                        {
                            for (int i = 0; i < tmp_CharaRenders.Count; ++i)
                            {
                                if (tmp_CharaRenders[i] != null)
                                {
                                    m_SortDatas.Add(new SortData(null, null, null, tmp_CharaRenders[i]));
                                }
                            }
                        }

                        List<Renderer> tmp_Renderers = m_UniqueSkillScene.GetRenderCache();
                        if (tmp_Renderers != null)
                        {
                            for (int i = 0; i < tmp_Renderers.Count; ++i)
                            {
                                m_SortDatas.Add(new SortData(tmp_Renderers[i].transform, null, tmp_Renderers[i], null));
                            }
                        }

                        Sort.StableSort(m_SortDatas, CompareSortData_UniqueSkillScene);
                        for (int i = 0; i < m_SortDatas.Count; ++i)
                        {
                            int sortingOrder = -(i);
                            if (m_SortDatas[i].m_CharaHndl != null)
                            {
                                m_SortDatas[i].m_CharaHndl.CharaAnim.SetSortingOrder(sortingOrder);
                            }
                            else if (m_SortDatas[i].m_US_CharaRender != null)
                            {
                                // Process as child.
                                for (int j = 0; j < m_SortDatas[i].m_US_CharaRender.m_RenderCache.Count; ++j)
                                {
                                    m_SortDatas[i].m_US_CharaRender.m_RenderCache[j].sortingOrder = sortingOrder;
                                }
                            }
                            else
                            {
                                m_SortDatas[i].m_Render.sortingOrder = sortingOrder;
                            }
                        }
                        // Sets the scene's base particles to sorting order 1 after the per-entry
                        // orders are assigned.
                        m_UniqueSkillScene.SetBaseObjectParticleSortingOrder(1);
                    }
                    break;
            }
            // Cleared only after a sort has run, so the next sort needs a new request.
            m_IsRequestSort = false;
        }

        /// <summary>
        /// Compare function for sort for battle.
        /// </summary>
        private static int CompareSortData_CharaOnly(SortData A, SortData B)
        {
            // Orders by ascending world y; equal heights compare as 0, so the stable sort keeps
            // their order.
            if (A.m_Transform.position.y > B.m_Transform.position.y)
            {
                return 1;
            }
            else if (A.m_Transform.position.y < B.m_Transform.position.y)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Compare function for sort for kirarajump scene.
        /// </summary>
        private static int CompareSortData_DorrivikJumpScene(SortData A, SortData B)
        {
            // Orders by descending world z: the entry with the larger z comes first.
            if (A.m_Transform.position.z < B.m_Transform.position.z)
            {
                return 1;
            }
            else if (A.m_Transform.position.z > B.m_Transform.position.z)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Compare function for sort for unique scene.
        /// </summary>
        private static int CompareSortData_UniqueSkillScene(SortData A, SortData B)
        {
            try
            {
                // Uses the same descending-z rule as the jump scene comparer.
                if (A.m_Transform.position.z < B.m_Transform.position.z)
                {
                    return 1;
                }
            }
            catch
            {
                Debug.Log(string.Empty);
            }
            if (A.m_Transform.position.z > B.m_Transform.position.z)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// キララの高速ジャンプのシーンが開始される前の処理.
        /// </summary>
        public void DorrivikJumpScenePreProcess()
        {
            // Hides the battle background and pauses the battle camera while the jump scene runs.
            m_BattleBG.SetEnableRender(false);
            m_BattleCamera.Pause();
        }

        /// <summary>
        /// キララの高速ジャンプのシーンが終了した後の処理.
        /// </summary>
        public void RevertDorrivikJumpSceneToSystem()
        {
            // Restores the background and camera. The parties are then placed straight at their
            // battle positions, not at the back locators.
            m_BattleBG.SetEnableRender(true);
            m_BattleCamera.Resume();

            this.InitPlacementParty(false);
        }

        /// <summary>
        /// 高速ジャンプ開始のセリフ(ランダム).
        /// </summary>
        public void RequestDorrivikJumpVoice()
        {
            List<BattleDefine.eJoinMember> togetherOrder = m_Order.GetTogetherData().GetJoinOrder();
            if (togetherOrder != null)
            {
                // Random.Range with int bounds excludes the maximum. Example: 3 participants give
                // an index of 0, 1 or 2.
                int index = UnityEngine.Random.Range(0, togetherOrder.Count);
                CharacterHandler member = this.PlayerParty.GetMember(togetherOrder[index]);
                if (member != null)
                {
                    // Only a present member speaks; an empty slot plays no voice.
                    member.PlayVoice(eSoundVoiceListDB.voice_412, 1.0f);
                }
            }
        }

        /// <summary>
        /// ユニークスキルのシーンが開始される前の処理.
        /// </summary>
        public void UniqueSkillScenePreProcess()
        {
            // Same setup as for the jump scene: the background is hidden and the camera paused.
            m_BattleBG.SetEnableRender(false);
            m_BattleCamera.Pause();
        }

        /// <summary>
        /// ユニークスキルのシーンが終了した後の処理.
        /// </summary>
        public void RevertUniqueSkillSceneToSystem()
        {
            // Restores the background and camera, then places the parties directly at their battle
            // positions.
            m_BattleBG.SetEnableRender(true);
            m_BattleCamera.Resume();

            this.InitPlacementParty(false);
        }
    }
}
