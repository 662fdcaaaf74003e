/*
 * Runs the battle scene's loading phase and a few callbacks for quest retry and the battle
 * tutorial. Update_Prepare is a per-frame state machine. First decides which of eight load groups
 * are needed and starts sound, background, resident effects, player and enemy. Prepare_0 polls
 * those until every one reports done, then starts player effects, enemy effects and UI. Prepare_1
 * polls those, and End sets up the wave and hands over to BattleMain. The m_IsNeedPrepares flags,
 * indexed 0 to 7, are shared by every Start/Update pair: a Start does nothing when its flag is
 * false, and its Update clears the flag once finished, so a group that is not needed or already
 * finished reports done at once.
 */
using System.Collections.Generic;
using Galvitia;
using UnityEngine;

namespace Star
{
    /// <summary>
    /// バトルシステム.
    /// </summary>
    public partial class BattleSystem : MonoBehaviour
    {
        //---------------------------------------------------------------------------------------
        // Update呼び出しモード毎の処理

        private void LateUpdate_Main()
        {
            // ユニークスキル演出.
            if (this.m_UniqueSkillScene != null)
            {
                // Skipped while the unique-skill scene field is null.
                this.m_UniqueSkillScene.LateUpdate();
            }

            // Sorting runs on every LateUpdate, whether or not a unique-skill scene exists.
            this.UpdateSort();
        }

        //-----------------------------------------------

        private void OnResponse_QuestRetry(MeigewwwParam wwwParam, PlayerResponseTypes.Questlogretry param)
        {
            // A null response returns without changing the step or showing any window.
            if (param == null)
            {
                return;
            }

            switch (param.GetResult())
            {
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        // リトライ成功.
                        this.BSD.ContCount++;
                        // ContCount is raised before the step changes. Update_Prepare's End step
                        // zooms the camera only while ContCount is 0, so battles reached through a
                        // retry skip the quest-start zoom.
                        this.SetMainStep(eMainStep.Retry);
                    }
                    break;

                // Both gem-shortage codes share one YES/NO window, whose answer is handled by
                // OnConfirmPurchaseGem.
                case WWWTypes.ResultCode.UNLIMITED_GEM_IS_SHORT:
                case WWWTypes.ResultCode.GEM_IS_SHORT:
                    {
                        // 魔法石が足りない場合は買いに行く
                        GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
                        gameSystem.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.YES_NO,
                                                        gameSystem.DbMng.GetTextMessage(eText_MessageDB.BattleRetryGemIsShortTitle),
                                                        gameSystem.DbMng.GetTextMessage(eText_MessageDB.BattleRetryGemIsShort),
                                                        null,
                                                        OnConfirmPurchaseGem);
                    }
                    break;
                default:
                    {
                        // Every other result code, including failures, goes to the generic retry
                        // error window with the request parameters.
                        APIUtility.ShowErrorWindowRetry(wwwParam);
                    }
                    break;
            }
        }
        /// <summary>
        /// Answer 0 opens the gem shop with OpenRetryWindow passed as its callback. Any other
        /// answer reopens the retry window directly, so both paths lead back to it.
        /// </summary>
        private void OnConfirmPurchaseGem(int answer)
        {
            if (answer == 0)
            {
                SingletonMonoBehaviour<UI.GemShopPlayer>.Inst.Open(0, this.OpenRetryWindow);
            }
            else
            {
                this.OpenRetryWindow();
            }
        }
        private void OnOpenedTutorialTipsWindow()
        {
            // Only the swipe-explanation sequence advances when the tips window opens; every other
            // sequence is left for OnCompleteTutorialTipsWindow.
            switch (this.m_Tutorial.GetSeq())
            {
                case BattleTutorial.eSeq._03_WAVE_IDX_0_SWIPE:
                    // 説明.
                    this.m_Tutorial.ApplyNextSeq();
                    break;
            }
        }
        private void OnCompleteTutorialTipsWindow()
        {
            // The sequence is read before ApplyNextSeq, so the switch below reacts to the tip that
            // just closed, not to the sequence it advanced to.
            BattleTutorial.eSeq currentSeq = this.m_Tutorial.GetSeq();
            this.m_Tutorial.ApplyNextSeq();

            UI.TutorialMessage tutorialMessage = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMessage;

            switch (currentSeq)
            {
                case BattleTutorial.eSeq._00_WAVE_IDX_0_TIPS_START:
                    {
                        // Command button 0 is the arrow target. If it is missing, no message opens
                        // for this step even though the sequence has already advanced.
                        UI.Battle.CommandButton hdl = this.m_BattleUI.GetCommandButton(0);
                        if (hdl != null)
                        {
                            tutorialMessage.Open(eTutorialMessageListDB.BTL_ATTACK);
                            tutorialMessage.SetEnableArrow(true);
                            tutorialMessage.SetArrowPosition(hdl.CacheTransform.position);
                            tutorialMessage.SetArrowDirection(UI.TutorialMessage.eArrowDirection.LeftTop);
                            // Puts the button's canvas one order above the tutorial's dark canvas,
                            // so the button is drawn over the dimming layer while everything else
                            // stays dark.
                            UIUtility.AttachCanvasForChangeRenderOrder(hdl.gameObject, tutorialMessage.GetDarkCanvasSortingOrder() + 1, true);
                        }
                    }
                    break;
                case BattleTutorial.eSeq._02_WAVE_IDX_0_TIPS_COMMAND:
                    {
                        tutorialMessage.Open(eTutorialMessageListDB.BTL_CMD_SWIPE);

                        UI.Battle.CommandButton hdl;
                        // Every button index in the tutorial's history gets a TutorialTarget
                        // component, enabled as it is added.
                        int[] needCommandBtnIndexHistory = this.m_Tutorial.NeedCommandBtnIndexHistory;
                        for (int i = 0; i < needCommandBtnIndexHistory.Length; i++)
                        {
                            hdl = this.m_BattleUI.GetCommandButton(needCommandBtnIndexHistory[i]);
                            if (hdl != null)
                            {
                                UI.TutorialTarget target = hdl.gameObject.AddComponent<UI.TutorialTarget>();
                                if (target != null)
                                {
                                    target.SetEnable(true);
                                }
                            }
                        }

                        // The swipe trace runs from button 2 to button 0, using only x and y of
                        // their world positions. A missing button falls back to Vector2.zero for
                        // that end.
                        hdl = this.m_BattleUI.GetCommandButton(2);
                        Vector2 srcPos = (hdl != null) ? new Vector2(hdl.CacheTransform.position.x, hdl.CacheTransform.position.y) : Vector2.zero;

                        hdl = this.m_BattleUI.GetCommandButton(0);
                        Vector2 dstPos = (hdl != null) ? new Vector2(hdl.CacheTransform.position.x, hdl.CacheTransform.position.y) : Vector2.zero;

                        tutorialMessage.SetEnableTrace(true);
                        tutorialMessage.SetTracePosition(srcPos, dstPos);
                    }
                    break;
                case BattleTutorial.eSeq._04_WAVE_IDX_0_TIPS_ELEMENT:
                    {
                        // Command 0 is selected before the enemy-tap hint, so the tap that follows
                        // uses this command.
                        this.SelectCommandButton(0, true);

                        tutorialMessage.Open(eTutorialMessageListDB.BTL_ENEMY_TAP);
                        tutorialMessage.SetEnableDark(false, 1f, true);

                        // The character owning the first frame in the turn order provides the
                        // party whose current single target is read below.
                        CharacterHandler charaHndl = this.m_Order.GetFrameDataAt(0).m_Owner;

                        BattleDefine.eJoinMember selfMemberIdx = charaHndl.CharaBattle.MyParty.SingleTargetIndex;
                        BattleDefine.eJoinMember normalMemberIdx = BattleDefine.eJoinMember.None;
                        float prmTime = AFTER_ORDER_SLIDE_WAIT_TIME;
                        Color removeColor = new Color(0.25f, 0.25f, 0.25f);
                        // Scans join slots 1 to 3. The first enemy that differs from the current
                        // single target becomes the tap target and gets the arrow at its body
                        // locator. Every other enemy, and every player in those slots, is dimmed.
                        // Example: enemies in all three slots with the target at Join_1 leaves
                        // Join_2 bright, while Join_1 and Join_3 fade.
                        for (BattleDefine.eJoinMember memberIdx = BattleDefine.eJoinMember.Join_1; memberIdx <= BattleDefine.eJoinMember.Join_3; memberIdx++)
                        {
                            CharacterHandler hdl = null;

                            hdl = this.EnemyParty.GetMember(memberIdx);
                            if (hdl != null)
                            {
                                // The None check makes only the first qualifying enemy the tap
                                // target; later enemies fall through to the dimming below.
                                if (selfMemberIdx != memberIdx && normalMemberIdx == BattleDefine.eJoinMember.None)
                                {
                                    normalMemberIdx = memberIdx;
                                    {
                                        Transform t;
                                        float offsetY;
                                        hdl.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out t, out offsetY);

                                        tutorialMessage.SetEnableArrow(true);
                                        tutorialMessage.SetArrowWorldPosition(t.position);
                                    }
                                }

                                if (normalMemberIdx != memberIdx)
                                {
                                    // Fades from white to removeColor over prmTime. At 0.25 per
                                    // channel the mesh keeps a quarter of its brightness.
                                    hdl.CharaBattle.ChangeMeshColor(Color.white, removeColor, prmTime);
                                }
                            }

                            hdl = this.PlayerParty.GetMember(memberIdx);
                            if (hdl != null)
                            {
                                hdl.CharaBattle.ChangeMeshColor(Color.white, removeColor, prmTime);
                            }
                        }

                        // The background fades with the same colour and time as the characters, so
                        // the whole scene darkens together.
                        this.m_BattleBG.ChangeColor(Color.white, removeColor, prmTime);

                        // The tutorial target is set to the chosen enemy. If none qualified, it
                        // stays None.
                        this.m_Tutorial.SetSingleTargetIndex(normalMemberIdx);

                        // Battle input stays off after this tip; the _09 case turns it back on.
                        this.m_BattleUI.SetEnableInput(false);
                    }
                    break;
                case BattleTutorial.eSeq._07_WAVE_IDX_1_TIPS_START:
                    // 説明
                    {
                        tutorialMessage.Open(eTutorialMessageListDB.BTL_ILLUST_SLIDE);

                        tutorialMessage.SetEnableTrace(true);
                        // The trace runs between two opposite offsets around the owner image,
                        // (-120, 64) and (120, -64), so it crosses the image diagonally.
                        tutorialMessage.SetTracePositionOffset(this.m_BattleUI.GetOwnerImageObject(),
                                                                new Vector2(-120f, 64f),
                                                                new Vector2(120f, -64f));

                        // Raises the owner image above the dark canvas, and the next line enables
                        // its input, so only that image responds to the slide.
                        UIUtility.AttachCanvasForChangeRenderOrder(this.m_BattleUI.GetOwnerImageObject(), tutorialMessage.GetDarkCanvasSortingOrder() + 1, true);

                        this.m_BattleUI.SetEnableInputOwnerImage(true);

                    }
                    break;
                case BattleTutorial.eSeq._09_WAVE_IDX_1_TIPS_CHARGESTUN:
                    {
                        // Input is re-enabled here after the _04 tip turned it off.
                        this.m_BattleUI.SetEnableInput(true);

						UI.Battle.CommandButton hdl = this.m_BattleUI.GetCommandButton(0);
                        if (hdl != null)
                        {
                            tutorialMessage.Open(eTutorialMessageListDB.BTL_STUN);
                            tutorialMessage.SetEnableArrow(true);
                            tutorialMessage.SetArrowPosition(hdl.CacheTransform.position);
                            tutorialMessage.SetArrowDirection(UI.TutorialMessage.eArrowDirection.LeftTop);
                            UIUtility.AttachCanvasForChangeRenderOrder(hdl.gameObject, tutorialMessage.GetDarkCanvasSortingOrder() + 1, true);
                        }
                    }
                    break;
                case BattleTutorial.eSeq._11_WAVE_IDX_1_TIPS_UNIQUE_SKILL:
                    {
                        // The gauge is charged with float.MaxValue, and the together data is
                        // forced executable, so the unique-skill button is ready for this tip.
                        this.CalcTogetherAttackGauge(float.MaxValue);

                        this.m_Order.GetTogetherData().SetExecutable(true);

                        UI.Battle.TogetherButton hdl = this.m_BattleUI.GetTogetherButton();
                        // The button is refreshed from the order's gauge value before its
                        // executable state is set.
                        hdl.Apply(this.m_Order.GetGauge().GetValue(), false);
                        hdl.SetExecutableTogetherAttack(true);

                        tutorialMessage.Open(eTutorialMessageListDB.BTL_UNIQUESKILL);
                        tutorialMessage.SetEnableArrow(true);
                        tutorialMessage.SetArrowPosition(hdl.transform.position);
                        tutorialMessage.SetArrowDirection(UI.TutorialMessage.eArrowDirection.LeftTop);
                        UIUtility.AttachCanvasForChangeRenderOrder(hdl.gameObject, tutorialMessage.GetDarkCanvasSortingOrder() + 1, true);
                    }
                    break;
            }
        }
        //---------------------------------------------------------------------------------------

        //-----------------------------------------------

        //-----------------------------------------------

        /// <summary>
        /// 準備の状態変更.
        /// </summary>
        private void SetPrepareStep(ePrepareStep step)
        {
            // The step only takes effect on the next Update_Prepare call; the current switch has
            // already chosen its case.
            this.m_PrepareStep = step;
        }
        /// <summary>
        /// Updateメソッド：Prepare
        /// </summary>
        private eMode Update_Prepare()
        {
            // The background loader is advanced every frame before the switch, including after the
            // background asset is instantiated, because the loader object is kept.
            if (this.m_BgLoader != null)
            {
                this.m_BgLoader.Update();
            }

            switch (this.m_PrepareStep)
            {
                case ePrepareStep.First:
                    {
                        // Stays in First, and returns Prepare, until GameSystem exists and reports
                        // itself available.
                        if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
                        {
                            break;
                        }

                        // メモリ無理矢理クリーンアップ.
                        System.GC.Collect();

                        // The enemy party is rebuilt, with null join indices, on every pass
                        // through First. This is why later passes re-target the player characters
                        // below.
                        this.m_Parties[(int)BattleDefine.ePartyType.Enemy] = new BattlePartyData(BattleDefine.ePartyType.Enemy, null);

                        // The first pass sets up everything. Later passes keep the player party,
                        // background, effects and UI, and reload only sound and enemies.
                        if (!this.m_IsFirstPrepared)
                        {
                            this.m_IsFirstPrepared = true;

                            // Fade ratio is set to 0 on the first pass only.
                            SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.SetFadeRatio(0.0f);

                            // ドロップオブジェクトマネージャーセットアップ.
                            if (this.m_DropObjectManager != null)
                            {
                                this.m_DropObjectManager.Setup(this.m_ObjRoot);
                            }

                            // パーティー情報を生成.
                            this.m_Parties[(int)BattleDefine.ePartyType.Player] = new BattlePartyData(BattleDefine.ePartyType.Player, this.BSD.PLJoinIdxs);

                            // オプション.
                            this.m_Option.Setup(this.m_Scaler, LocalSaveData.Inst);

                            // オーブデータ.
                            this.m_MasterOrbData = new BattleMasterOrbData();
                            // Without an equipped orb, the freshly created orb data keeps whatever
                            // defaults its constructor gives.
                            UserMasterOrbData userMasterOrbData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetEquipUserMasterOrbData();
                            if (userMasterOrbData != null)
                            {
                                this.m_MasterOrbData.Setup(userMasterOrbData.OrbID, userMasterOrbData.Lv);
                            }

                            // チュートリアルの制御.
                            if (!this.m_Tutorial.IsSeq(BattleTutorial.eSeq.None))
                            {
                                // 倍速を解除.
                                this.m_Option.SetSpeedLv(LocalSaveData.eBattleSpeedLv.UniqueSkill, 0, false);
                                // Tutorial battles zero the speed levels, turn auto off and skip
                                // together-attack input; the orb is then forced to ID 1, level 1.
                                this.m_Option.SetSpeedLv(LocalSaveData.eBattleSpeedLv.EN, 0, false);
                                this.m_Option.SetSpeedLv(LocalSaveData.eBattleSpeedLv.PL, 0, false);
                                this.m_Option.SetIsAuto(false);
                                this.m_Option.SetIsSkipTogetherAttackInput(true);

                                // チュートリアル用に必ずオーブレベル1にする.
                                this.m_MasterOrbData.Setup(1, 1);
                            }

                            // Status 0 makes StartPrepare_Sound load the cue sheets, and
                            // UpdatePrepare_Sound wait for them first.
                            this.m_PrepareStatus_Sound = 0;

                            // All eight flags are set here. Groups 4, 6 and 7 are not started
                            // until Prepare_0 completes, so their Update methods stay pending in
                            // the meantime.
                            this.m_IsNeedPrepares[0] = true;    // サウンド.
                            this.m_IsNeedPrepares[1] = true;    // 背景.
                            this.m_IsNeedPrepares[2] = true;    // 常設エフェクト.
                            this.m_IsNeedPrepares[3] = true;    // 自軍.
                            this.m_IsNeedPrepares[5] = true;    // 敵.
                            this.m_IsNeedPrepares[4] = true;    // 自軍エフェクト.
                            this.m_IsNeedPrepares[6] = true;    // 敵エフェクト.
                            this.m_IsNeedPrepares[7] = true;    // UI.

                            // 非依存なので、この時に読み込み開始.
                            this.StartPrepare_Sound();

                            // サウンドと依存なく読み込める.
                            this.StartPrepare_BG();
                            // These four groups start in the same frame as sound. Effects and UI
                            // wait for the next stage because they depend on the filled parties.
                            this.StartPrepare_AlwaysEffect();
                            this.StartPrepare_Player();
                            this.StartPrepare_Enemy();
                        }
                        else
                        {
                            // 2週目以降.
                            // パーティーに敵パーティを再割当.
                            for (int i = 0; i < 6; i++)
                            {
                                // Six join positions are cast from 0 to 5. Each existing player
                                // character is re-pointed at the enemy party object newly created
                                // above; otherwise it would still target the previous one.
                                CharacterHandler charaHndl = this.PlayerParty.GetMember((BattleDefine.eJoinMember)i);
                                if (charaHndl != null)
                                {
                                    charaHndl.CharaBattle.TgtParty = this.EnemyParty;
                                }
                            }

                            // Status 1 skips cue-sheet loading, since the sheets were loaded on
                            // the first pass, and goes straight to choosing the BGM.
                            this.m_PrepareStatus_Sound = 1;

                            // Only sound, enemies and enemy effects are redone. The other groups
                            // report complete on their first poll.
                            this.m_IsNeedPrepares[0] = true;    // サウンド.
                            this.m_IsNeedPrepares[1] = false;   // 背景.
                            this.m_IsNeedPrepares[2] = false;   // 常設エフェクト.
                            this.m_IsNeedPrepares[3] = false;   // 自軍.
                            this.m_IsNeedPrepares[5] = true;    // 敵.
                            this.m_IsNeedPrepares[4] = false;   // 自軍エフェクト.
                            this.m_IsNeedPrepares[6] = true;    // 敵エフェクト.
                            this.m_IsNeedPrepares[7] = false;   // UI.

                            // Player, background and resident-effect Start calls are omitted;
                            // their flags are already false, so calling them would do nothing
                            // anyway.
                            this.StartPrepare_Sound();
                            this.StartPrepare_Enemy();
                        }

                        this.SetPrepareStep(ePrepareStep.Prepare_0);
                    }
                    break;
                case ePrepareStep.Prepare_0:
                    {
                        bool isComplete = true;

                        // 依存先が同じ前後関係での前提なので、最後に準備されるものの完了を１つの条件にする.
                        isComplete &= this.UpdatePrepare_Sound();
                        // The non-short-circuit &= evaluates every Update method on every frame,
                        // so each group keeps progressing even when an earlier one has returned
                        // false.
                        isComplete &= this.UpdatePrepare_BG();
                        isComplete &= this.UpdatePrepare_AlwaysEffect();
                        isComplete &= this.UpdatePrepare_Player();
                        isComplete &= this.UpdatePrepare_Enemy();

                        if (isComplete)
                        {
                            // 完了.

                            this.StartPrepare_PlayerEffect();
                            // Effects are started only after the parties are filled by
                            // UpdatePrepare_Player and UpdatePrepare_Enemy, because PrepareEffect
                            // runs on the party objects.
                            this.StartPrepare_EnemyEffect();
                            this.StartPrepare_UI();

                            this.SetPrepareStep(ePrepareStep.Prepare_1);
                        }
                    }
                    break;
                case ePrepareStep.Prepare_1:
                    {
                        bool isComplete = true;

                        // 依存先が同じ前後関係での前提なので、最後に準備されるものの完了を１つの条件にする.
                        isComplete &= this.UpdatePrepare_PlayerEffect();
                        isComplete &= this.UpdatePrepare_EnemyEffect();
                        // UpdatePrepare_UI runs InitializeBattleUI, which follows the
                        // PrecedeInitializeBattleUI call made when the player group finished.
                        isComplete &= this.UpdatePrepare_UI();

                        if (isComplete)
                        {
                            // 完了.
                            this.SetPrepareStep(ePrepareStep.End);
                        }
                    }
                    break;
                // Runs once every group is done. It sets up names, placement, wave data and UI,
                // then leaves prepare mode.
                case ePrepareStep.End:
                    {
                        // キャラ名の設定.
                        BattleUtility.SetupCharaNameOnBattle(SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.GetCharas());

                        // 配置を調整.
                        this.InitPlacementParty(true);

                        // ウェーブのセットアップ.
                        this.SetupWaveData(this.BSD.WaveIdx);

                        // バトル開始のUIセットアップ.
                        this.SetupBattleUIOnWaveStart();

                        // クエスト開始時のカメラズーム.
                        if (this.m_Result != null
                            && this.m_BattleCamera != null
                            && this.BSD.WaveIdx == 0
                            && this.BSD.WaveNum > 1
                            && this.BSD.ContCount == 0)
                        {
                            // Zoom needs a result object and a camera, the first wave, more than
                            // one wave, and no retries. Example: WaveIdx 0, WaveNum 3, ContCount 0
                            // zooms; a single-wave quest or a retried battle does not.
                            this.m_BattleCamera.SetZoom(BattleCamera.eZoomType.QuestStart);
                        }

                        // ウェーブ開始保存.
                        this.RequestSaveOnWaveStart();

                        // This is the only return of BattleMain in this method; every other path
                        // returns Prepare.
                        return eMode.BattleMain;
                    }
                case ePrepareStep.PrepareError:
                    {
                        // Shows the error window once, then moves to the wait step. That step
                        // reaches the default case and keeps returning Prepare.
                        APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
                        this.SetPrepareStep(ePrepareStep.PrepareError_Wait);
                    }
                    break;
                default:
                    break;
            }

            return eMode.Prepare;
        }

        //-----------------------------------------------

        //-----------------------------------------------

        /// <summary>
        /// サウンドの読み込み開始.
        /// </summary>
        private bool StartPrepare_Sound()
        {
            // Index 0 is the sound flag. Update_Prepare ignores the boolean returned by every
            // Start method.
            int idx = 0;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            // Only status 0 loads the cue sheets. Later passes set status 1 and rely on sheets
            // already loaded.
            if (this.m_PrepareStatus_Sound == 0)
            {
                // サウンドのcuesheet読み込みを開始.
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.Battle);
                // The unique-skill BGM sheet is loaded together with the battle sheet.
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.BGM_uniqueSkill); // NOTE: ユニークスキルで使用するためwave準備の時点でキャッシュしておく.
            }

            return true;
        }
        /// <summary>
        /// サウンドの読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_Sound()
        {
            int idx = 0;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            switch (this.m_PrepareStatus_Sound)
            {
                case 0:
                    {
                        SoundDefine.eLoadStatus status1 = SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.GetCueSheetLoadStatus(eSoundCueSheetDB.Battle);
                        SoundDefine.eLoadStatus status2 = SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.GetCueSheetLoadStatus(eSoundCueSheetDB.BGM_uniqueSkill);
                        // Advances once neither sheet reports Loading, whatever other status they
                        // hold. The method still returns false, so BGM selection happens on the
                        // next call.
                        if (status1 != SoundDefine.eLoadStatus.Loading
                            && status2 != SoundDefine.eLoadStatus.Loading)
                        {
                            this.m_PrepareStatus_Sound = 1;
                        }

                        return false;
                    }
                case 1:
                    {
                        // A warning wave uses the quest's last-wave cue; otherwise the normal
                        // battle cue. Each has its own default name when the quest value is null
                        // or empty.
                        if (!this.IsWarningWave())
                        {
                            // 警告出現していない場合、CueNameはexcelのまま.
                            this.m_BgmCueName = this.m_QuestParam.m_BGMCueName;
                            if (string.IsNullOrEmpty(this.m_BgmCueName))
                            {
                                this.m_BgmCueName = "bgm_battle_1";
                            }
                        }
                        else
                        {
                            // 警告出現している場合、最終ウェーブ用のCueNameを使用.
                            this.m_BgmCueName = this.m_QuestParam.m_LastWaveBGMCueName;
                            if (string.IsNullOrEmpty(this.m_BgmCueName))
                            {
                                this.m_BgmCueName = "bgm_battle_2";
                            }
                        }

                        SoundCueSheetDB_Param cueSheetParam = SoundCueSheetDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SoundCueSheetDB, eSoundCueSheetDB.BGM);

                        bool isSuccess = false;
                        // The BGM is prepared only if this cue is not already playing. When it is
                        // playing, or preparation fails, isSuccess stays false and the group
                        // finishes at once, skipping status 2.
                        if (!SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsPlayingBGM(cueSheetParam.m_CueSheet, this.m_BgmCueName))
                        {
                            isSuccess = SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PrepareBGM(cueSheetParam.m_CueSheet, this.m_BgmCueName);
                        }
                        if (!isSuccess)
                        {
                            this.m_IsNeedPrepares[idx] = false;
                            return true;
                        }

                        // The method returns false here, so the next call checks the preparation
                        // state.
                        this.m_PrepareStatus_Sound = 2;

                        return false;
                    }
                case 2:
                    {
                        if (SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsCompletePrepareBGM())
                        {
                            this.m_PrepareStatus_Sound = 3;
                        }
                    }
                    break;
                default:
                    break;
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }

        /// <summary>
        /// 背景の読み込み開始.
        /// </summary>
        private bool StartPrepare_BG()
        {
            // Index 1 is the background flag; it is only set on the first pass.
            int idx = 1;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }
            // A new loader is created per call and kept in m_BgLoader, which Update_Prepare
            // advances each frame.
            this.m_BgLoader = new ABResourceLoader(-1);
            int bgID = this.m_QuestParam.m_BgID;
            this.m_BgResourceObjHndl = this.m_BgLoader.Load(BattleUtility.GetBattleBgResourcePath(bgID));
            return true;
        }
        /// <summary>
        /// 背景の読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_BG()
        {
            int idx = 1;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            // On error the handle is retried and the group keeps waiting; this method sets no
            // limit on retries.
            if (this.m_BgResourceObjHndl.IsError())
            {
                this.m_BgResourceObjHndl.Retry();
                return false;
            }

            if (!this.m_BgResourceObjHndl.IsDone())
            {
                return false;
            }

            // The first loaded object is instantiated at BG_POS, rotated 180 degrees about Y.
            GameObject asset = this.m_BgResourceObjHndl.Objs[0] as GameObject;
            GameObject bg = GameObject.Instantiate(asset, BattleDefine.BG_POS, Quaternion.Euler(0.0f, 180f, 0f)) as GameObject;
            // Falls back to adding BattleBG when the prefab has none, so m_BattleBG is non-null
            // for the tutorial colour fade.
            this.m_BattleBG = bg.GetComponent<BattleBG>();
            if (this.m_BattleBG == null)
            {
                // マネージャーのアタッチ忘れ対応.
                this.m_BattleBG = bg.AddComponent<BattleBG>();
            }
            if (this.m_BgResourceObjHndl != null)
            {
                // The loaded assets are unloaded after instantiation and the handle is cleared.
                // The loader object itself stays assigned.
                this.m_BgLoader.UnloadAll(false);
                this.m_BgResourceObjHndl = null;
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }

        //-----------------------------------------------

        /// <summary>
        /// 常設してあるエフェクトの読み込み開始.
        /// </summary>
        private bool StartPrepare_AlwaysEffect()
        {
            // Index 2 covers the resident effect pack. If LoadPack fails, the flag is cleared, so
            // UpdatePrepare_AlwaysEffect reports done and the battle proceeds without it.
            int idx = 2;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            bool isSuccess = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.LoadPack("btl_always");
            if (!isSuccess)
            {
                this.m_IsNeedPrepares[idx] = false;
                return false;
            }

            return true;
        }
        /// <summary>
        /// 常設してあるエフェクトの読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_AlwaysEffect()
        {
            int idx = 2;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            // エフェクトのプリロード.
            if (SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.IsLoadingAny())
            {
                // This waits while the effect manager is loading anything, not just this pack, so
                // other pending effect loads also hold this group back.
                return false;
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }

        //-----------------------------------------------

        /// <summary>
        /// 自軍キャラクターの読み込み開始.
        /// </summary>
        private bool StartPrepare_Player()
        {
            int idx = 3;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            // The per-party list is reused; clearing it drops handles from any earlier call.
            List<CharacterHandler> charaHndls = this.m_PrepareCharaHndls[(int)BattleDefine.ePartyType.Player];
            charaHndls.Clear();

            // 自軍キャラクターを生成.
            GameGlobalParameter ggp = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            UserDataManager udMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;

            UserBattlePartyData partyData = null;
            // PartyMngID is reset to -1, then overwritten with the chosen party's MngID inside the
            // loop.
            this.PlayerParty.PartyMngID = -1;
            // A PtyMngID of -1 means no party was specified, so the locally selected party index
            // picks from the user's party list.
            if (this.BSD.PtyMngID == -1)
            {
                // BattleChooseLink用初期パーティ対応で指定無しの場合はローカルから選択済みのパーティを使用.
                partyData = udMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex];
            }
            else
            {
                // クエストの最初以外はパーティ指定された値を使用.
                partyData = udMng.GetUserBattlePartyData(this.BSD.PtyMngID);
            }
            // Five slots come from the user party. The friend is appended as a sixth entry, which
            // matches the six positions UpdatePrepare_Player walks.
            for (int i = 0; i < 5; i++)
            {
                bool isCreate = false;
                CharacterHandler charaHndl = null;
                //-----
                CharacterParam charaParam = null;
                NamedParam namedParam = null;
                //-----
                WeaponParam weaponParam = null;
                //-----
                int resourceID = -1;
                //-----

                this.PlayerParty.PartyMngID = partyData.MngID;

                long charaMngID = partyData.GetMemberAt(i);
                long weaponMngID = partyData.GetWeaponAt(i);

                // A member ID of -1, or an ID with no user data, leaves isCreate false. A null
                // entry is still added, so list positions stay equal to slot indices.
                if (charaMngID != -1)
                {
                    UserCharacterData uCharaData = udMng.GetUserCharaData(charaMngID);
                    if (uCharaData != null)
                    {
                        isCreate = true;

                        charaParam = uCharaData.Param;

                        CharacterListDB_Param p = CharacterListDB_Ext.GetParam(dbMng.CharaListDB, charaParam.CharaID);

                        // 絆を読み込み.
                        namedParam = null;
                        // Bond parameters are only built when the user has bond data for this
                        // character's named type; otherwise null is passed.
                        UserNamedData userNamedData = udMng.GetUserNamedData((eCharaNamedType)p.m_NamedType);
                        if (userNamedData != null)
                        {
                            namedParam = new NamedParam();
                            CharacterUtility.SetupNamedParam(namedParam, userNamedData.FriendShip, (eCharaNamedType)p.m_NamedType);
                        }

                        // 武器を読み込み.
                        weaponParam = null;
                        // Without user weapon data for this slot, a default weapon for the
                        // character's class is built instead.
                        UserWeaponData userWeaponData = udMng.GetUserWpnData(weaponMngID);
                        if (userWeaponData != null)
                        {
                            weaponParam = userWeaponData.Param;
                        }
                        else
                        {
                            weaponParam = new WeaponParam();
                            CharacterUtility.SetupDefaultWeaponParam(weaponParam, charaParam.ClassType);
                        }

                        resourceID = p.m_ResourceID;
                    }
                }

                if (isCreate)
                {
                    // Characters are parented under m_ObjRoot and named "P" followed by the slot
                    // number.
                    charaHndl = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.InstantiateCharacter(charaParam,
                                                                                                        namedParam,
                                                                                                        weaponParam,
                                                                                                        eCharaResourceType.Player,
                                                                                                        resourceID,
                                                                                                        CharacterDefine.eMode.Battle,
                                                                                                        true,
                                                                                                        CharacterDefine.eFriendType.None,
                                                                                                        "P" + i,
                                                                                                        this.m_ObjRoot);    // NOTE: バトルシーンが暗転してるうちにEquip処理までやるため表示先を指定.
                }

                // 生成直後は削除待機状態なので.
                if (charaHndl != null)
                {
                    // (プレイヤーキャラだけ備考) NOTE: ただし、ユーザーが直接使うことのないメンバーへの装備設定は暗転している間にやっておく.
                    bool isEnemyPlayer = false;
                    // Slots that map to join positions 1 to 3 get a full Prepare. Every other slot
                    // gets PrepareWithoutResourceSetup(true).
                    BattleDefine.eJoinMember jm = this.PlayerParty.SlotIndexToJoin(i);
                    if (jm >= BattleDefine.eJoinMember.Join_1 && jm <= BattleDefine.eJoinMember.Join_3)
                    {
                        isEnemyPlayer = true;
                    }

                    if (isEnemyPlayer)
                    {
                        charaHndl.Prepare();
                    }
                    else
                    {
                        charaHndl.PrepareWithoutResourceSetup(true);
                    }
                }

                // Null handles are added too, keeping index i equal to the party slot.
                charaHndls.Add(charaHndl);
            }


            // 制御用/その他処理.
            CharacterHandler friendCharaHndl = null;
            // A quest-fixed CPU friend, when its ID is not -1, takes priority over the selected
            // friend. Its skill level is reused for the unique skill, both command skills and the
            // weapon skill, and its last argument is 1.
            if (this.m_QuestParam.m_CpuFriendCharaID != -1)
            {
                // 無契約固定助っ人.
                friendCharaHndl = this.InstantiateFriend(CharacterDefine.eFriendType.Registered,
                                                            this.m_QuestParam.m_CpuFriendCharaID,
                                                            this.m_QuestParam.m_CpuFriendCharaLv,
                                                            this.m_QuestParam.m_CpuFriendLimitBreak,
                                                            this.m_QuestParam.m_CpuFriendSkillLv,
                                                            new int[] { this.m_QuestParam.m_CpuFriendSkillLv, this.m_QuestParam.m_CpuFriendSkillLv },
                                                            this.m_QuestParam.m_CpuFriendWeaponID,
                                                            this.m_QuestParam.m_CpuFriendWeaponLv,
                                                            this.m_QuestParam.m_CpuFriendSkillLv,
                                                            1);
            }
            else
            {
                // 選択助っ人.
                if (this.BSD.FrdCharaID != -1)
                {
                    // A selected friend is used only when the battle data holds a friend character
                    // ID other than -1; otherwise the sixth entry is null.
                    friendCharaHndl = this.InstantiateFriend((CharacterDefine.eFriendType)this.BSD.FrdType,
                                                                this.BSD.FrdCharaID,
                                                                this.BSD.FrdCharaLv,
                                                                this.BSD.FrdLB,
                                                                this.BSD.FrdUSLv,
                                                                this.BSD.FrdCSLvs,
                                                                this.BSD.FrdWpID,
                                                                this.BSD.FrdWpLv,
                                                                this.BSD.FrdWpSLv,
                                                                this.BSD.Frdship);
                }
            }
            // The friend handle, possibly null, is always the last entry, at index 5.
            charaHndls.Add(friendCharaHndl);

            return true;
        }
        /// <summary>
        /// 自軍キャラクターの読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_Player()
        {
            int idx = 3;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            List<CharacterHandler> charaHndls = this.m_PrepareCharaHndls[(int)BattleDefine.ePartyType.Player];

            // 準備未完了チェック.
            bool isPreparingAny = false;
            // Null entries are skipped; the group waits until no created character is still
            // preparing.
            for (int i = 0; i < charaHndls.Count; i++)
            {
                if (charaHndls[i] != null && charaHndls[i].IsPreparing())
                {
                    isPreparingAny = true;
                    break;
                }
            }
            if (isPreparingAny)
            {
                return false;
            }

            int memberIdxNum = 6;

            // パーティ.
            for (int i = 0; i < charaHndls.Count; i++)
            {
                // List index i becomes party slot i, so null entries leave empty slots.
                this.PlayerParty.SetMemberAt(i, charaHndls[i]);
            }
            for (int i = 0; i < memberIdxNum; i++)
            {
                // Each of the six join positions is set from PLJoinIdxs, in the same order.
                this.PlayerParty.SetJoinMemberIndex((BattleDefine.eJoinMember)i, this.BSD.PLJoinIdxs[i]);
            }

            for (int i = 0; i < memberIdxNum; i++)
            {
                // Join positions are resolved from slot numbers, but per-character parameters come
                // from BSD.PLs indexed by slot number i.
                BattleDefine.eJoinMember member = this.PlayerParty.SlotIndexToJoin(i);
                CharacterHandler charaHndl = this.PlayerParty.GetMember(member);
                if (charaHndl != null)
                {
                    eTitleType titleType = NamedListDB_Ext.GetTitleType(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB, charaHndl.CharaParam.NamedType);
                    float[] titleBuff = null;
                    // Title buffs stay null when the battle data has no TBuff.
                    if (this.BSD.TBuff != null)
                    {
                        titleBuff = this.BSD.TBuff.GetBuffParamArray(titleType, charaHndl.CharaParam.ClassType, charaHndl.CharaParam.ElementType);
                    }

                    charaHndl.CharaBattle.System = this;

                    charaHndl.CharaBattle.MyParty = this.PlayerParty;
                    charaHndl.CharaBattle.TgtParty = this.EnemyParty;

                    // The dead-animation handler is subscribed here. Later passes do not rerun
                    // this group, so player characters are not subscribed twice.
                    charaHndl.CharaBattle.OnEndDeadAnimation += this.OnEndDeadAnimation;
                    
                    charaHndl.CharaBattle.SetupParams(this.BSD.PLs[i], titleBuff);

                    // Players face left and enemies face right (see UpdatePrepare_Enemy).
                    charaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.L);
                }
            }

            // 情報の引継がれた自軍パーティキャラクターをもとに初期化し直す.
            this.PrecedeInitializeBattleUI();

            // The flag is cleared only after PrecedeInitializeBattleUI has run on the filled
            // player party.
            this.m_IsNeedPrepares[idx] = false;
            return true;
        }
        /// <summary>
        /// 自軍キャラクターのエフェクトの読み込み開始.
        /// </summary>
        private bool StartPrepare_PlayerEffect()
        {
            int idx = 4;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            // Effects are requested for the whole party at once, and the group finishes once the
            // party reports none still preparing.
            this.PlayerParty.PrepareEffect();

            return true;
        }
        /// <summary>
        /// 自軍キャラクターのエフェクトの読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_PlayerEffect()
        {
            int idx = 4;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            if (this.PlayerParty.IsPreparingEffect())
            {
                return false;
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }

        //-----------------------------------------------

        /// <summary>
        /// 敵キャラクターの読み込み開始.
        /// </summary>
        private bool StartPrepare_Enemy()
        {
            int idx = 5;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            // The enemy list is cleared each pass, since enemies are rebuilt for every wave.
            List<CharacterHandler> charaHndls = this.m_PrepareCharaHndls[(int)BattleDefine.ePartyType.Enemy];
            charaHndls.Clear();

            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

            //-----

            // NOTE: 出現するキャラクターのパーティ情報は指定がないと解決できない.
            this.EnemyParty.PartyMngID = -1;
            
            List<BattleOccurEnemy.OneWave> waveParams = this.BSD.Enemies.GetWaves();
            // The current wave's entry is picked by WaveIdx from the wave list.
            BattleOccurEnemy.OneWave oneWave = waveParams[this.BSD.WaveIdx];

            // 敵キャラのパーティ.
            for (int memberIdx = 0, max = 6; memberIdx < max; memberIdx++)
            {
                CharacterHandler charaHndl = null;
                // Positions beyond the wave's enemy count, or with enemy ID -1, stay null. Each of
                // the six iterations adds an entry; a three-enemy wave leaves entries 3 to 5 null.
                if (memberIdx < oneWave.m_Enemies.Count
                    && oneWave.m_Enemies[memberIdx].m_EnemyID != -1)
                {
                    CharacterParam charaParam = new CharacterParam();
                    QuestEnemyListDB_Param dbEnemy = QuestEnemyListDB_Ext.GetParam(dbMng.QuestEnemyListDB, oneWave.m_Enemies[memberIdx].m_EnemyID);
                    // Enemy parameters come from the quest enemy database row and the level listed
                    // for this wave.
                    CharacterUtility.SetupCharacterParamFromQuestEnemyParam(charaParam, ref dbEnemy, oneWave.m_Enemies[memberIdx].m_EnemyLv);

                    // Enemies get no bond data and a default weapon, and are named "E" followed by
                    // their index.
                    charaHndl = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.InstantiateCharacter(
                        charaParam,
                        null,
                        new WeaponParam(),
                        eCharaResourceType.Enemy,
                        dbEnemy.m_ResourceID,
                        CharacterDefine.eMode.Battle,
                        false,
                        CharacterDefine.eFriendType.None,
                        "E" + memberIdx,
                        this.m_ObjRoot);
                }

                if (charaHndl != null)
                {
                    // Every created enemy gets a full Prepare.
                    charaHndl.Prepare();
                }
                charaHndls.Add(charaHndl);
            }

            return true;
        }
        /// <summary>
        /// 敵キャラクターの読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_Enemy()
        {
            int idx = 5;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            List<CharacterHandler> charaHndls = this.m_PrepareCharaHndls[(int)BattleDefine.ePartyType.Enemy];

            // 準備未完了チェック.
            bool isPreparingAny = false;
            for (int i = 0; i < charaHndls.Count; i++)
            {
                if (charaHndls[i] != null && charaHndls[i].IsPreparing())
                {
                    isPreparingAny = true;
                    break;
                }
            }
            if (isPreparingAny)
            {
                return false;
            }

            int memberIdxNum = 6;

            // パーティ.
            for (int i = 0; i < charaHndls.Count; i++)
            {
                this.EnemyParty.SetMemberAt(i, charaHndls[i]);
            }
            for (int i = 0; i < memberIdxNum; i++)
            {
                // Enemy join positions map one-to-one onto slots: position i uses slot i.
                this.EnemyParty.SetJoinMemberIndex((BattleDefine.eJoinMember)i, i);
            }

            for (int i = 0; i < memberIdxNum; i++)
            {
                CharacterHandler charaHndl = this.EnemyParty.GetMember((BattleDefine.eJoinMember)i);
                if (charaHndl != null)
                {
                    charaHndl.CharaBattle.System = this;

                    charaHndl.CharaBattle.MyParty = this.EnemyParty;
                    charaHndl.CharaBattle.TgtParty = this.PlayerParty;

                    charaHndl.CharaBattle.OnEndDeadAnimation += this.OnEndDeadAnimation;

                    // Enemies are set up with a null parameter, unlike players, who pass
                    // battle-data parameters and title buffs.
                    charaHndl.CharaBattle.SetupParams(null);

                    charaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.R);
                }
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }
        /// <summary>
        /// 敵キャラクターのエフェクトの読み込み開始.
        /// </summary>
        private bool StartPrepare_EnemyEffect()
        {
            int idx = 6;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            // Enemy effects are requested for the whole enemy party, mirroring the player-effect
            // group.
            this.EnemyParty.PrepareEffect();

            return true;
        }
        /// <summary>
        /// 敵キャラクターのエフェクトの読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_EnemyEffect()
        {
            int idx = 6;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            if (this.EnemyParty.IsPreparingEffect())
            {
                return false;
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }

        /// <summary>
        /// UI各種の生成，読み込み開始.
        /// </summary>
        private bool StartPrepare_UI()
        {
            // Starting the UI group does only the flag check. The work happens in
            // UpdatePrepare_UI.
            int idx = 7;
            if (!this.m_IsNeedPrepares[idx])
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// UI各種の読み込み待ち.
        /// </summary>
        private bool UpdatePrepare_UI()
        {
            int idx = 7;
            if (!this.m_IsNeedPrepares[idx])
            {
                return true;
            }

            // InitializeBattleUI is polled every frame until it returns true; only then is the UI
            // flag cleared.
            bool isCompleteUI = this.InitializeBattleUI();
            if (!isCompleteUI)
            {
                return false;
            }

            this.m_IsNeedPrepares[idx] = false;
            return true;
        }
    }
}
