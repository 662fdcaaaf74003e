using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Star
{
    /// <summary>
    /// ユニークスキル演出クラス
    /// </summary>
    public class BattleUniqueSkillScene
    {
        /// <summary>
        /// フェードアウト時間
        /// </summary>
        public const float FADE_TIME = 0.12f;

        /// <summary>
        /// フェード色
        /// </summary>
        public static readonly Color FADE_COLOR = Color.white;

        /// <summary>
        /// スキップ可能となるシーン開始からの時間(秒)
        /// </summary>
        public const float SKIPPABLE_TIME_FROM_START = 1.0f;
        
        /// <summary>
        /// モード
        /// </summary>
        public enum eMode
        {
            None            = -1,
            
            Prepare         = 0,
            UpdateMain      = 1,
            Destroy,
        }

        /// Methods /////////////////
        
        /// <summary>
        /// 使用する予定の残っているCueSheet名リストを取得
        /// </summary>
        public List<string> UnloadCueSheetNames { get { return m_UnloadCueSheetNames; } }

        /// <summary>
        /// 発動準備
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="system"></param>
        /// <param name="camera"></param>
        /// <param name="owner"></param>
        /// <param name="tgtCharaHndls"></param>
        /// <param name="tgtSingleCharaHndl"></param>
        /// <param name="myCharaHndls"></param>
        /// <param name="mySingleCharaHndl"></param>
        /// <param name="isFadeOutStart"></param>
        /// <param name="togetherAttackChainCount"></param>
        /// <returns></returns>
        public bool Prepare(
            string resourceName,
            BattleSystem system, Camera camera, CharacterHandler owner,
            List<CharacterHandler> tgtCharaHndls, CharacterHandler tgtSingleCharaHndl,
            List<CharacterHandler> myCharaHndls, CharacterHandler mySingleCharaHndl,
            bool isFadeOutStart, int togetherAttackChainCount)
        {
            if (m_Mode != eMode.None)
            {
                return false;
            }

            m_ResourceName = resourceName;
            m_System = system;
            m_Camera = camera;
            m_Owner = owner;
            m_TgtCharaHndls = tgtCharaHndls;
            m_TgtSingleCharaHndl = tgtSingleCharaHndl;
            m_MyCharaHndls = myCharaHndls;
            m_MySingleCharaHndl = mySingleCharaHndl;
            m_IsFadeOutStart = isFadeOutStart;
            m_TogetherAttackChainCount = togetherAttackChainCount;

            m_Mode = eMode.Prepare;

            return true;
        }

        /// <summary>
        /// 準備が完了したか
        /// </summary>
        /// <returns></returns>
        public bool IsCompltePrepare()
        {
            return m_Mode == eMode.Prepare && m_PrepareStep == ePrepareStep.End;
        }

        /// <summary>
        /// 準備でエラーが発生したか
        /// </summary>
        /// <returns></returns>
        public bool IsPrepareError()
        {
            return m_Mode == eMode.Prepare && m_PrepareStep == ePrepareStep.Prepare_Error;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        /// <returns></returns>
        public bool Destory()
        {
            if (!IsCompltePlay())
            {
                return false;
            }

            m_Mode = eMode.Destroy;

            return true;
        }

        /// <summary>
        /// 破棄が完了したか
        /// </summary>
        /// <returns></returns>
        public bool IsComplteDestory()
        {
            return m_Mode == eMode.Destroy && m_DestroyStep == eDestroyStep.End;
        }

        /// <summary>
        /// 演出再生
        /// </summary>
        /// <returns></returns>
        public bool Play()
        {
            if (!IsCompltePrepare())
            {
                return false;
            }

            m_Mode = eMode.UpdateMain;

            return true;
        }

        /// <summary>
        /// 再生が完了したか
        /// </summary>
        /// <returns></returns>
        public bool IsCompltePlay()
        {
            return m_Mode == eMode.UpdateMain && m_MainStep == eMainStep.End;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            if (m_BaseObjectHandler != null)
            {
                m_BaseObjectHandler.Update();
            }

            eMode step = m_Mode;
            switch (m_Mode)
            {
                case eMode.Prepare: { step = Update_Prepare(); }break;
                case eMode.UpdateMain: { step = Update_Main(); }break;
                case eMode.Destroy: { step = Update_Destroy(); }break;
            }

            if (step != m_Mode)
            {
                m_Mode = step;
                switch (m_Mode)
                {
                    case eMode.Prepare: { SetPrepareStep(ePrepareStep.First); }break;
                    case eMode.UpdateMain: { SetMainStep(eMainStep.First); }break;
                    case eMode.Destroy: { SetDestroyStep(eDestroyStep.First); }break;
                }
            }
        }

        /// <summary>
        /// 後更新
        /// </summary>
        public void LateUpdate()
        {
            int currentFrame = 0;
            if(m_Mode == eMode.UpdateMain && m_OwnerControllHandler != null)
            {
                currentFrame = (int)(m_OwnerControllHandler.GetPlayingSec() / (1f / 30f));
            }

            for(int i = 0; i < m_SoundFrameControllers.Length; ++i)
            {
                if(m_SoundFrameControllers[i] != null)
                {
                    m_SoundFrameControllers[i].Update(currentFrame);
                }
            }
        }

        /// <summary>
        /// スキル演出プレイヤー用の経過時間取得関数
        /// </summary>
        /// <returns></returns>
        private SkillActionPlayer.RefAnimTime SkillActionPlayerUpdateRefAnimTime()
        {
            SkillActionPlayer.RefAnimTime refAnimTime;
            refAnimTime.m_PlayingSec = m_OwnerControllHandler.GetPlayingSec();
            refAnimTime.m_MaxSec = m_OwnerControllHandler.GetMaxSec();

            return refAnimTime;
        }

        /// <summary>
        /// リソースパスの取得
        /// </summary>
        /// <returns></returns>
        private string GetResourcePath()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UniqueSkill/UniqueSkill_");
            sb.Append(m_ResourceName);
            sb.Append(".muast");
            return sb.ToString();
        }

        /// <summary>
        /// オーナーのアニメーションオブジェクトパスの取得
        /// </summary>
        /// <param name="parts"></param>
        /// <returns></returns>
        private string GetOwnerAnimObjectPath(CharacterDefine.ePlayerModelParts parts)
        {
            switch (parts)
            {
                case CharacterDefine.ePlayerModelParts.Head:
                    return "GalvitiaAC_owner_head@skill";
                case CharacterDefine.ePlayerModelParts.Body:
                    return "GalvitiaAC_owner_body@skill";
                default:
                    return "GalvitiaAC_owner@skill";
            }
        }

        /// <summary>
        /// 背景モデルオブジェクトパスの取得
        /// </summary>
        /// <returns></returns>
        private string GetBaseModelObjectPath()
        {
            return "UniqueSkill";
        }

        /// <summary>
        /// 背景アニメーションオブジェクトパスの取得
        /// </summary>
        /// <returns></returns>
        private string GetBaseAnimObjectPath()
        {
            return "GalvitiaAC_UniqueSkill@Take 001";
        }

        /// <summary>
        /// レアリティとクラスからBGMのキューIDを取得
        /// </summary>
        /// <param name="rare"></param>
        /// <param name="classType"></param>
        /// <returns></returns>
        private static eSoundBgmListDB GetBgmCueID(eRare rare, eClassType classType)
        {
            switch (rare)
            {
                case eRare.Star4:
                    return eSoundBgmListDB.BGM_4_COMMON;
                case eRare.Star5:
                    switch (classType)
                    {
                        case eClassType.Fighter:
                            return eSoundBgmListDB.BGM_5_FIGHTER;
                        case eClassType.Magician:
                            return eSoundBgmListDB.BGM_5_MAGICIAN;
                        case eClassType.Priest:
                            return eSoundBgmListDB.BGM_5_PRIEST;
                        case eClassType.Knight:
                            return eSoundBgmListDB.BGM_5_KNIGHT;
                        case eClassType.Alchemist:
                            return eSoundBgmListDB.BGM_5_ALCHMIST;
                    }
                    break;
            }

            return eSoundBgmListDB.None;
        }

        #region Update Destroy

        private enum eDestroyStep
        {
            None = -1,

            First = 0,
            Transit_Wait,
            Destroy_0,
            Destroy_1,
            Destroy_2,
            Destroy_3,

            End
        }

        /// <summary>
        /// ステップ設定
        /// </summary>
        /// <param name="step"></param>
        void SetDestroyStep(eDestroyStep step)
        {
            m_DestroyStep = step;
        }

        /// <summary>
        /// 更新破棄
        /// </summary>
        /// <returns></returns>
        eMode Update_Destroy()
        {
            // 読み込み更新
            m_Loader.Update();

            // ステップ
            switch (m_DestroyStep)
            {
                // 初期
                case eDestroyStep.First:
                    {
                        SetDestroyStep(eDestroyStep.Transit_Wait);
                    }
                    break;
                // 遷移待ち
                case eDestroyStep.Transit_Wait:
                    {
                        if (!SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete())
                        {
                            break;
                        }

                        if (m_System != null)
                        {
                            // スキルアクションプレイヤの破棄（Destroy内で演出中断含む後戻り）
                            m_System.SkillActionPlayer.Destroy();
                        }

                        m_BaseObjectHandler.Pause();
                        m_OwnerControllHandler.Pause();

                        SetDestroyStep(eDestroyStep.Destroy_0);
                    }
                    break;
                case eDestroyStep.Destroy_0:
                    {
                        // リソース解放
                        if (m_LoadingHndl != null)
                        {
                            m_Loader.Unload(m_LoadingHndl);
                            m_LoadingHndl = null;
                        }
                    }
                    SetDestroyStep(eDestroyStep.Destroy_1);
                    break;
                case eDestroyStep.Destroy_1:
                    {
                        for(int i = 0; i < m_SoundFrameControllers.Length; ++i)
                        {
                            if(m_SoundFrameControllers[i] != null)
                            {
                                m_SoundFrameControllers[i].Destroy(false);
                                m_UnloadCueSheetNames.Add(m_SoundFrameControllers[i].CueSheetName);
                                m_SoundFrameControllers[i] = null;
                            }
                        }

                        m_BaseObjectHandler.Destroy();
                        m_BaseObjectHandler = null;

                        m_OwnerControllHandler.Destroy();
                        m_OwnerControllHandler = null;

                        m_Owner = null;
                        m_TgtCharaHndls = null;
                        m_MyCharaHndls = null;

                        CharacterManager charaMng = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng;
                        for (int ci = 0, ce = charaMng.GetCharaNum(); ci < ce; ++ci)
                        {
                            CharacterHandler ch = charaMng.GetCharaAt(ci);
                            if (ch != null && ch.CharaBattle != null)
                            {
                                ch.CharaBattle.RevertFromUniqueSkillScene();
                            }
                        }

                        if (m_System != null)
                        {
                            m_System.RevertUniqueSkillSceneToSystem();
                        }
                    }
                    SetDestroyStep(eDestroyStep.Destroy_2);
                    break;
                case eDestroyStep.Destroy_2:
                    {
                        Object.Destroy(m_BaseObject);
                        m_BaseObject = null;

                        Object.Destroy(m_OwnerControllObject);
                        m_OwnerControllObject = null;

                        // 未使用リソースの破棄
                        SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);
                    }
                    SetDestroyStep(eDestroyStep.Destroy_3);
                    break;
                case eDestroyStep.Destroy_3:
                    {
                        // 未使用アセットの破棄が完了するのを待つ
                        if (!SingletonMonoBehaviour<GameSystem>.Inst.IsCompleteUnloadUnusedAssets())
                        {
                            break;
                        }
                    }
                    SetDestroyStep(eDestroyStep.End);
                    break;
                case eDestroyStep.End:
                    {
                    }
                    break;
            }
            // 継続
            return eMode.Destroy;
        }

        #endregion

        #region Update Main

        private enum eMainStep
        {
            None = -1,

            First = 0,
            Playing,
            SkipWait,

            End
        }

        /// <summary>
        /// ステップ設定
        /// </summary>
        /// <param name="step"></param>
        void SetMainStep(eMainStep step)
        {
            m_MainStep = step;
        }

        /// <summary>
        /// 更新メイン
        /// </summary>
        /// <returns></returns>
        eMode Update_Main()
        {
            switch (m_MainStep)
            {
                // 初期
                case eMainStep.First:
                    {
                        // 再生開始
                        m_OwnerControllHandler.Play();
                        m_BaseObjectHandler.Play();

                        if (m_System != null)
                        {
                            // スキル演出プレイヤーで再生
                            BattleCommandData bcd = m_Owner.CharaBattle.GetUniqueSkillCommandData();
                            SkillActionPlan sap = m_Owner.CharaBattle.SAPs[bcd.SAP_ID];
                            SkillActionGraphics sag = m_Owner.CharaBattle.SAGs[bcd.SAG_ID];
                            List<CharacterHandler> tgtCharaHndls, myCharaHndls;
                            BattleCommandParser.GetTakeCharaList(bcd, out tgtCharaHndls, out myCharaHndls);
                            m_System.SkillActionPlayer.Play(
                                sap,
                                sag,
                                m_Owner, null,
                                tgtCharaHndls, myCharaHndls,
                                SkillActionPlayerUpdateRefAnimTime);

                            m_System.BattleUI.GetUniqueSkillNameWindow().SetText(bcd.SkillParam.m_SkillName, null, bcd.SkillLv);
                        }

                        for(int i = 0; i < m_SoundFrameControllers.Length; ++i)
                        {
                            if(m_SoundFrameControllers[i] != null)
                            {
                                m_SoundFrameControllers[i].Play();
                            }
                        }

                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.SetFadeRatio(0.0f);
                        if(m_System != null)
                        {
                            m_System.BattleUI.GetTransitFade().PlayInQuick(FADE_COLOR);
                            m_System.BattleUI.GetTransitFade().PlayOut();
                        }

                        if (m_IsResumeBgm)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.ResumeBGM();
                            m_IsResumeBgm = false;
                        }

                        SetMainStep(eMainStep.Playing);
                    }
                    break;

                // 再生中
                case eMainStep.Playing:
                    {
                        if (m_System != null)
                        {
                            m_System.RequestSort();
                        }

                        // 最後のフェード
                        if (!m_WasStartedLastFadeOut)
                        {
                            float startTime = m_OwnerControllHandler.GetMaxSec() - FADE_TIME;
                            if (m_OwnerControllHandler.GetPlayingSec() >= startTime)
                            {
                                m_WasStartedLastFadeOut = true;

                                if(m_System != null)
                                {
                                    m_System.BattleUI.GetTransitFade().PlayIn(FADE_COLOR);
                                }
                            }
                        }

                        // スキップ操作検出
                        if (!m_WasStartedLastFadeOut)
                        {
                            if (m_IsSkippable == true)
                            {
                                Vector2 triggeredPos;
                                if (InputTouch.Inst.DetectTriggerOfSingleTouch(out triggeredPos))
                                {
                                }
                            }
                            else
                            {
                                if (m_OwnerControllHandler.GetPlayingSec() >= SKIPPABLE_TIME_FROM_START)
                                {
                                    m_IsSkippable = true;
                                }
                            }
                        }

                        // スキップ実行判定
                        if (m_ExecutedSkip)
                        {
                            m_WasStartedLastFadeOut = true;

                            if(m_System != null)
                            {
                                m_System.BattleUI.GetTransitFade().PlayIn(FADE_COLOR);
                            }

                            SetMainStep(eMainStep.SkipWait);
                        }
                        else
                        {
                            // 終了待ち
                            if (m_OwnerControllHandler.IsPlaying())
                            {
                                break;
                            }
                            if (m_BaseObjectHandler.IsPlaying())
                            {
                                break;
                            }
                            if (m_System != null && !m_System.BattleUI.GetTransitFade().IsShowComplete())
                            {
                                break;
                            }

                            SetMainStep(eMainStep.End);
                        }
                    }
                    break;

                case eMainStep.SkipWait:
                    {
                        if (m_System != null && !m_System.BattleUI.GetTransitFade().IsShowComplete())
                        {
                            break;
                        }

                        if(m_System != null)
                        {
                            // 演出終了
                            m_System.SkillActionPlayer.Skip();
                        }

                        SetMainStep(eMainStep.End);
                    }
                    break;

                case eMainStep.End:
                    {
                    }
                    break;
            }

            // 継続
            return eMode.UpdateMain;
        }

        #endregion

        #region Update Prepare

        private enum ePrepareStep
        {
            None = -1,

            First = 0,
            BattleSystem_PreProcess,
            Prepare,
            Prepare_Wait,
            Prepare_Error,
            Setup,
            End
        }

        /// <summary>
        /// ステップ設定
        /// </summary>
        /// <param name="step"></param>
        void SetPrepareStep(ePrepareStep step)
        {
            m_PrepareStep = step;
        }

        /// <summary>
        /// 更新準備
        /// </summary>
        /// <returns></returns>
        eMode Update_Prepare()
        {
            // 読み込み更新
            m_Loader.Update();

            // ステップ
            switch (m_PrepareStep)
            {
                // 初期
                case ePrepareStep.First:
                    {
                        if (m_IsFadeOutStart && m_System != null)
                        {
                            m_System.BattleUI.GetTransitFade().PlayIn(FADE_COLOR);
                        }

                        SetPrepareStep(ePrepareStep.BattleSystem_PreProcess);
                    }
                    break;
                // バトルシステム事前処理
                case ePrepareStep.BattleSystem_PreProcess:
                    {
                        if (m_System != null && !m_System.BattleUI.GetTransitFade().IsShowComplete())
                        {
                            break;
                        }

                        CharacterManager charaMng = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng;
                        for (int ci = 0, ce = charaMng.GetCharaNum(); ci < ce; ++ci)
                        {
                            CharacterHandler ch = charaMng.GetCharaAt(ci);
                            if (ch != null)
                            {
                                if (ch.CharaBattle != null)
                                {
                                    ch.CharaBattle.SetupForUniqueSkillScene();

                                    if (ch == m_Owner)
                                    {
                                        ch.CharaBattle.SetTogetherAttackCommand(m_TogetherAttackChainCount);
                                    }
                                }
                                if (ch.CharaAnim != null)
                                {
                                    ch.CharaAnim.SetSortingOrder(0);
                                }

                                if (ch == m_Owner)
                                {
                                    ch.SetEnableRender(true);
                                }
                            }
                        }

                        if(m_System != null)
                        {
                            m_System.UniqueSkillScenePreProcess();
                        }

                        SetPrepareStep(ePrepareStep.Prepare);
                    }
                    break;
                case ePrepareStep.Prepare:
                    {
                        m_LoadingHndl = m_Loader.Load(GetResourcePath(), new Galvitia.GalvitiaResource.Option[0]);
                        if (m_LoadingHndl == null)
                        {
                            break;
                        }

                        // CueSheetを読み込む
                        BattleCommandData commandData = m_Owner.CharaBattle.GetUniqueSkillCommandData();
                        SoundFrameController sfc = null;
                        sfc = m_SoundFrameControllers[(int)eSoundFrameControll.SE] = new SoundFrameController(SingletonMonoBehaviour<GameSystem>.Inst.SoundMng,
                            commandData.SkillParam.m_UniqueSkillSeCueSheet,
                            string.IsNullOrEmpty(commandData.SkillParam.m_UniqueSkillSeCueSheet) ? string.Empty : commandData.SkillParam.m_UniqueSkillSeCueSheet + ".acb");
                        // DBから引く
                        SingletonMonoBehaviour<GameSystem>.Inst.DbMng.UniqueSkillSoundDB.SetSoundFrameController(commandData.SkillParam.m_UniqueSkillSeCueSheet, sfc);
                        sfc.Prepare(15);

                        sfc = m_SoundFrameControllers[(int)eSoundFrameControll.VOICE] = new SoundFrameController(SingletonMonoBehaviour<GameSystem>.Inst.SoundMng,
                            commandData.SkillParam.m_UniqueSkillVoiceCueSheet,
                            string.IsNullOrEmpty(commandData.SkillParam.m_UniqueSkillVoiceCueSheet) ? string.Empty : commandData.SkillParam.m_UniqueSkillVoiceCueSheet + ".acb",
                            string.IsNullOrEmpty(commandData.SkillParam.m_UniqueSkillVoiceCueSheet) ? string.Empty : commandData.SkillParam.m_UniqueSkillVoiceCueSheet + ".awb");
                        SingletonMonoBehaviour<GameSystem>.Inst.DbMng.UniqueSkillSoundDB.SetSoundFrameController(commandData.SkillParam.m_UniqueSkillVoiceCueSheet, sfc);
                        sfc.Prepare(15);

                        m_BgmCueID = GetBgmCueID(m_Owner.CharaParam.RareType, m_Owner.CharaParam.ClassType);
                        if (m_BgmCueID != eSoundBgmListDB.None
                            && !SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsPlayingBGM(m_BgmCueID))
                        {
                            m_IsResumeBgm = SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PrepareBGM(m_BgmCueID);
                        }

                        SetPrepareStep(ePrepareStep.Prepare_Wait);
                    }
                    break;
                case ePrepareStep.Prepare_Wait:
                    {
                        if (m_IsResumeBgm && !SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsCompletePrepareBGM())
                        {
                            break;
                        }

                        bool isWait = false;
                        for(int i = 0, max = m_SoundFrameControllers.Length; i < max; ++i)
                        {
                            if(m_SoundFrameControllers[i] != null && !m_SoundFrameControllers[i].IsCompletePrepare())
                            {
                                isWait = true;
                                break;
                            }
                        }

                        if(isWait)
                        {
                            break;
                        }

                        // 読み込み完了チェック
                        if (m_LoadingHndl != null)
                        {
                            // エラー終了
                            if (m_LoadingHndl.IsError())
                            {
                                SetPrepareStep(ePrepareStep.Prepare_Error);
                                break;
                            }

                            if (!m_LoadingHndl.IsDone())
                            {
                                break;
                            }
                        }

                        SetPrepareStep(ePrepareStep.Setup);
                    }
                    break;
                case ePrepareStep.Setup:
                    {
                        m_OwnerControllObject = new GameObject("BattleUniqueSkillScene_OwnerControll");
                        m_OwnerControllHandler = m_OwnerControllObject.AddComponent<BattleUniqueSkillOwnerControllHandler>();
                        List<GalvitiaAnimClipHolder> ownerAnimClipHolders = new List<GalvitiaAnimClipHolder>();
                        for (int i = 0; i < m_Owner.CharaAnim.ModelSetsNum; ++i)
                        {
                            GameObject animObj = m_LoadingHndl.FindObj(GetOwnerAnimObjectPath((CharacterDefine.ePlayerModelParts)i)) as GameObject;
                            if (animObj != null)
                            {
                                GalvitiaAnimClipHolder animClipHoler = animObj.GetComponentInChildren<GalvitiaAnimClipHolder>();
                                ownerAnimClipHolders.Add(animClipHoler);
                            }
                        }
                        m_OwnerControllHandler.Setup(m_Owner, ownerAnimClipHolders);

                        GameObject baseModelObject = m_LoadingHndl.FindObj(GetBaseModelObjectPath()) as GameObject;
                        GameObject baseAnimObj = m_LoadingHndl.FindObj(GetBaseAnimObjectPath()) as GameObject;
                        m_BaseObject = Object.Instantiate<GameObject>(baseModelObject);
                        m_BaseObjectHandler = m_BaseObject.AddComponent<BattleUniqueSkillBaseObjectHandler>();
                        GalvitiaAnimClipHolder baseAnimClipHolder = baseAnimObj.GetComponentInChildren<GalvitiaAnimClipHolder>();
                        m_BaseObjectHandler.Setup(baseModelObject.name, baseAnimClipHolder, m_Owner, m_TgtCharaHndls, m_TgtSingleCharaHndl, m_MyCharaHndls, m_MySingleCharaHndl);
                        m_BaseObjectHandler.AttachCamera(m_Camera);

                        // リソース解放
                        if (m_LoadingHndl != null)
                        {
                            m_Loader.Unload(m_LoadingHndl);
                            m_LoadingHndl = null;
                        }
                    }
                    SetPrepareStep(ePrepareStep.End);
                    break;
                case ePrepareStep.End:
                    {
                        return eMode.UpdateMain;
                    }
            }

            // 継続
            return eMode.Prepare;
        }

        #endregion

        #region 演出パフォーマンス計測

#if APP_DEBUG
        [System.Diagnostics.Conditional("APP_DEBUG")]
        private void StartStopwatchForDebugPrepare(int prepareTarget)
        {
        }
        [System.Diagnostics.Conditional("APP_DEBUG")]
        private void StopStopwatchForDebugPrepare(int prepareTarget, string opt)
        {
        }
#else
        [System.Diagnostics.Conditional("APP_DEBUG")] private void StartStopwatchForDebugPrepare(int prepareTarget) { }
        [System.Diagnostics.Conditional("APP_DEBUG")] private void StopStopwatchForDebugPrepare(int prepareTarget, string opt) { }
#endif

        #endregion        

        /// <summary>
        /// 更新Z順で利用するキャラハンドラリストの取得
        /// </summary>
        /// <returns></returns>
        public List<CharacterHandler> GetSortTargetCharaHndls()
        {
            List<CharacterHandler> charaHandlers = new List<CharacterHandler>();

            if(m_Owner != null)
            {
                charaHandlers.Add(m_Owner);
            }

            // 単体以外のソートに利用するためのもの
            if(m_TgtCharaHndls != null)
            {
                for (int ti = 0, te = m_TgtCharaHndls.Count; ti < te; ++ti)
                {
                    charaHandlers.Add(m_TgtCharaHndls[ti]);
                }
            }
            if(m_MyCharaHndls != null)
            {
                for (int mi = 0, me = m_MyCharaHndls.Count; mi < me; ++mi)
                {
                    charaHandlers.Add(m_MyCharaHndls[mi]);
                }
            }

            return charaHandlers;
        }

        /// <summary>
        /// ロケーターの取得
        /// </summary>
        /// <param name="locatorType"></param>
        /// <returns></returns>
        public Transform GetLocator(BattleUniqueSkillBaseObjectHandler.eLocatorType locatorType)
        {
            if(m_BaseObjectHandler != null)
            {
                return m_BaseObjectHandler.GetLocator(locatorType);
            }

            return null;
        }

        /// <summary>
        /// 全キャラ用のCharaRenderキャッシュを取得
        /// </summary>
        /// <returns></returns>
        public List<BattleUniqueSkillBaseObjectHandler.CharaRender> GetCharaRenderCache()
        {
            if(m_BaseObjectHandler != null)
            {
                return m_BaseObjectHandler.GetCharaRenderCache();
            }

            return null;
        }

        /// <summary>
        /// 全R用のRendererキャッシュを取得
        /// </summary>
        /// <returns></returns>
        public List<Renderer> GetRenderCache()
        {
            if(m_BaseObjectHandler != null)
            {
                return m_BaseObjectHandler.GetRenderCache();
            }

            return null;
        }

        /// <summary>
        /// 背景のパーティクルのsorting orderを変更する
        /// </summary>
        /// <param name="sortingOrder"></param>
        public void SetBaseObjectParticleSortingOrder(int sortingOrder)
        {
            if(m_BaseObjectHandler != null && m_BaseObjectHandler.MsbHndl != null)
            {
                int particleNum = m_BaseObjectHandler.MsbHndl.GetParticleEmitterNum();
                for(int i = 0; i < particleNum; ++i)
                {
                    m_BaseObjectHandler.MsbHndl.GetParticleEmitter(i).SetSortingOrder(sortingOrder);
                }
            }
        }

        private BattleSystem m_System;
        private Camera m_Camera;
        private CharacterHandler m_Owner;
        private List<CharacterHandler> m_TgtCharaHndls;
        private CharacterHandler m_TgtSingleCharaHndl;
        private List<CharacterHandler> m_MyCharaHndls;
        private CharacterHandler m_MySingleCharaHndl;
        private bool m_IsFadeOutStart;
        private int m_TogetherAttackChainCount;

        private GameObject m_OwnerControllObject;
        private BattleUniqueSkillOwnerControllHandler m_OwnerControllHandler;
        private GameObject m_BaseObject;
        private BattleUniqueSkillBaseObjectHandler m_BaseObjectHandler;
        private bool m_IsResumeBgm;

        private ABResourceLoader m_Loader = new ABResourceLoader(10);
        private ABResourceObjectHandler m_LoadingHndl;

        private Star.BattleUniqueSkillScene.eMode m_Mode = eMode.None;
        private eDestroyStep m_DestroyStep;
        private string m_ResourceName = string.Empty;

        private bool m_IsSkippable;
        private bool m_ExecutedSkip;
        private SoundFrameController[] m_SoundFrameControllers = new SoundFrameController[2];
        private eSoundBgmListDB m_BgmCueID = eSoundBgmListDB.None;
        private List<string> m_UnloadCueSheetNames = new List<string>();

        private bool m_WasStartedLastFadeOut;
        private eMainStep m_MainStep;
        private ePrepareStep m_PrepareStep;

        private enum eSoundFrameControll
        {
            SE = 0,
            VOICE = 1,
            Num,
        }
    }
}
