/*
 * Shows a weapon's current and simulated level, EXP gauge and stats while the player picks upgrade
 * materials, asks for confirmation, and hands the chosen material ids and counts to the OnExecute
 * subscriber. Open stores the weapon management id and calls Refresh, which captures the starting
 * level and EXP and rebuilds the preview through OnChangeItem. The material panel raises
 * OnChangeItem again whenever the selection changes. After the caller runs the upgrade,
 * StartEffect records the success level, hides the panel's item icons and starts the material
 * flights. LateUpdate then steps through Move, FinalEffect and WaitFinalEffect and opens a result
 * window, whose OnFinish refreshes the view and restores input and icons. Setup prepares the
 * effect scene and sound that the effect uses, and Destroy releases them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Star.UI.Edit;
using Star.UI.Global;
using Star.UI.BackGround;

namespace Star.UI.Shop
{
    /// <summary>
    /// 武器強化確認グループ
    /// </summary>
    public class ShopWeaponUpgradeConfirmGroup : UIGroup
    {
        /// <summary>
        /// Stages of the upgrade effect, advanced each frame by LateUpdate; in None, LateUpdate
        /// does nothing beyond the base call.
        /// </summary>
        private enum eEffectStep
        {
            None,

            /// <summary>
            /// Waits until the effect scene reports its preparation complete, then moves to Move;
            /// StartEffect itself sets Move directly.
            /// </summary>
            WaitPrepare,
            Move,
            FinalEffect,
            WaitFinalEffect,
        }

        /// <summary>
        /// Delay in seconds between material icon flights: slot i starts after i * 0.1, so slot 4
        /// starts 0.4 seconds after slot 0.
        /// </summary>
        private const float MOVESPAN = 0.1f;

        /// <summary>
        /// Management id of the weapon being upgraded; it stays -1 until Open sets it, and every
        /// user weapon lookup in this class uses it.
        /// </summary>
        private long m_WeaponMngID = -1;
        /// <summary>
        /// Amount and EXP from the latest simulation in OnChangeItem; both are set back to 0 before
        /// each simulation fills them.
        /// </summary>
        private int m_Amount;
        private long m_Exp;

        /// <summary>
        /// Number of material slots read from the select panel, both when building the execute
        /// lists and when launching icon flights; m_UseMaterialIcons needs at least this many
        /// entries.
        /// </summary>
        private const int MATERIAL_NUM = 5;

        /// <summary>
        /// Success level given to StartEffect; FinalEffect uses it to choose the voice line and the
        /// popup variant.
        /// </summary>
        private int m_SuccessLv;

        /// <summary>
        /// Item icons that StartEffect hides so that OnFinish can show them again; this stays null
        /// until the first effect.
        /// </summary>
        private ItemIcon[] m_ErasedItemIcon;

        [SerializeField]
        private ClassIcon m_ClassIcon;
        [SerializeField]
        private Text m_ClassText;
        [SerializeField]
        private RareStar m_RareIcon;
        [SerializeField]
        private Text m_NameText;
        [SerializeField]
        private WeaponIcon m_WeaponIcon;
        [SerializeField]
        private WeaponMaterialIcon[] m_UseMaterialIcons;
        [SerializeField]
        private UpgradeMaterialPanel m_MaterialPanel;
        [SerializeField]
        private Text m_BeforeLv;
        [SerializeField]
        private Text m_AfterLv;
        [SerializeField]
        private ExpGauge m_ExpGauge;
        [SerializeField]
        private WeaponStatus m_WeaponStatus;
        [SerializeField]
        private MixWpnUpgradeEffectScene m_MixEffectScene;
        [SerializeField]
        private PrefabCloner m_UpgradePopUpCloner;

        private eEffectStep m_Step;
        /// <summary>
        /// Level and EXP captured by Refresh before the upgrade; FinalEffect animates the gauge
        /// from these values to the weapon's new level and EXP.
        /// </summary>
        private int m_StartLv;
        private long m_StartExp;
        /// <summary>
        /// Raised after the player confirms, with the weapon management id and two parallel lists
        /// holding material ids and their counts.
        /// </summary>
        public event Action<long, List<int>, List<int>> OnExecute;
        public void Setup()
        {
            // The effect scene is prepared here, ahead of any StartEffect, because FinalEffect
            // calls its Play and WaitFinalEffect polls IsCompletePlay.
            this.m_MixEffectScene.Prepare(1);

            // SE/VOICEプリロード
            SoundManager sm = SingletonMonoBehaviour<GameSystem>.Inst.SoundMng;
            // Pairs with the unload in Destroy, so the Mix cue sheet stays loaded for as long as
            // this group is set up.
            sm.LoadCueSheet(eSoundCueSheetDB.Mix);
        }

        public void Destroy()
        {
            this.m_MixEffectScene.Destroy();

            // SE/VOICEプリロード解除
            SoundManager sm = SingletonMonoBehaviour<GameSystem>.Inst.SoundMng;
            sm.UnloadCueSheet(eSoundCueSheetDB.Mix);
        }

        /// <summary>
        /// The id has to be stored before Refresh, because Refresh and OnChangeItem look up the
        /// weapon by it; the final parameterless Open is the base group's open.
        /// </summary>
        public void Open(long weaponMngID)
        {
            m_WeaponMngID = weaponMngID;

            m_MaterialPanel.Setup(UpgradeMaterialPanel.eMode.Weapon, -1);
            m_MaterialPanel.OnChangeItem += OnChangeItem;
            this.Refresh();
            this.Open();
        }

        /// <summary>
        /// Rebuilds the view from current user data: class, rarity, name, icon and current level.
        /// It then clears the chosen materials and captures the start level and EXP. It runs on
        /// open and again from OnFinish, when the data already holds the upgraded weapon, so the
        /// next effect starts from the new values.
        /// </summary>
        private void Refresh()
        {
            UserWeaponData userWpnData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData(m_WeaponMngID);
            WeaponListDB_Param wpnParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(userWpnData.Param.WeaponID);

            this.m_ClassIcon.Apply((eClassType)wpnParam.m_ClassType);
            this.m_RareIcon.Apply((eRare)wpnParam.m_Rare);
            this.m_NameText.text = wpnParam.m_WeaponName;
            this.m_WeaponIcon.Apply(wpnParam.m_ID);
            // The class name is found by offsetting the ClassFighter text id by the weapon's class
            // type, so class type 0 uses ClassFighter and each later type uses the next text id;
            // that name fills the WeaponEquipClass template.
            this.m_ClassText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.WeaponEquipClass
                , SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.ClassFighter + wpnParam.m_ClassType));

            this.m_BeforeLv.text = UIUtility.WeaponLvValueToString(userWpnData.Param.Lv, userWpnData.Param.MaxLv);
            // Materials are cleared before the preview is rebuilt, so the OnChangeItem call at the
            // end simulates an empty selection.
            this.m_MaterialPanel.ResetUseItem();

            m_StartLv = userWpnData.Param.Lv;
            m_StartExp = userWpnData.Param.Exp;

            this.OnChangeItem();
        }

        /// <summary>
        /// Reruns the upgrade simulation for the currently selected materials and pushes the before
        /// and after results into the level text, EXP gauge, stat panel and info panel.
        /// </summary>
        private void OnChangeItem()
        {
            this.m_Amount = 0;
            this.m_Exp = 0;

            UserWeaponData wpnData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData(m_WeaponMngID);

            EditUtility.OutputCharaParam beforeData, afterData;
            // SimulateWeaponUpgrade fills m_Amount and m_Exp plus the before and after snapshots;
            // everything below is derived from these outputs.
            EditUtility.SimulateWeaponUpgrade(wpnData.Param.MngID, this.m_MaterialPanel.GetSelectItemPanel(), out m_Amount, out m_Exp, out beforeData, out afterData);

            // The third argument is the level gain; for example, before Lv 10 and after Lv 13
            // passes 3.
            this.m_AfterLv.text = UIUtility.WeaponLvValueToString(afterData.Lv, wpnData.Param.MaxLv, afterData.Lv - beforeData.Lv);
            this.m_ExpGauge.SetExpData(beforeData.Lv, beforeData.NowExp, wpnData.Param.MaxLv, beforeData.NextMaxExp);
            this.m_ExpGauge.SetSimulateGauge( afterData.NowExp, afterData.NextMaxExp, afterData.Lv - beforeData.Lv );

            // Stats are shown as a base plus a delta: an attack of 120 before and 135 after gives
            // the panel 120 and 15.
            int[] baseParams = new int[4] { beforeData.Atk, beforeData.Mgc, beforeData.Def, beforeData.MDef };
            int[] addValues = new int[4] { afterData.Atk - beforeData.Atk, afterData.Mgc - beforeData.Mgc , afterData.Def - beforeData.Def , afterData.MDef - beforeData.MDef  };
            this.m_WeaponStatus.Apply(baseParams, addValues);

            this.m_MaterialPanel.GetUpgradeInfoPanel().Apply(this.m_Exp, this.m_Amount);

            // Once the simulated level reaches the max level, the panel stops allowing more
            // material to be added; any lower level enables it again.
            if (wpnData.Param.MaxLv <= afterData.Lv)
            {
                this.m_MaterialPanel.IsEnableIncrease = false;
            }
            else
            {
                this.m_MaterialPanel.IsEnableIncrease = true;
            }

            // Confirming is possible only when the current selection yields some EXP.
            this.m_MaterialPanel.GetUpgradeInfoPanel().GetDecideButton().Interactable = this.m_Exp > 0;
        }

        /// <summary>
        /// Fills the preview from an explicit level, EXP and gained EXP instead of running a
        /// simulation. Base stats come from the weapon's stored level, each interpolated by
        /// CalcParamCorrectLv between its initial and max value over levels 1 to LimitLv. The info
        /// panel reuses m_Amount from the last simulation.
        /// </summary>
        private void UpdateInfo(int lv, long exp, long getExp)
        {
            UserWeaponData wpnData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData(m_WeaponMngID);
            WeaponListDB_Param wpnParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(wpnData.Param.WeaponID);

            this.m_AfterLv.text = UIUtility.WeaponLvValueToString(lv, wpnData.Param.MaxLv);

            long nextExp = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponExpDB.GetNextExp(lv, wpnParam.m_ExpTableID);
            this.m_ExpGauge.SetExpData(lv, EditUtility.GetWeaponNowExp(wpnData.Param.WeaponID, lv, exp), wpnData.Param.MaxLv, nextExp);

            int[] beforeParams = new int[4] { 
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitAtk, wpnParam.m_MaxAtk, 1, wpnParam.m_LimitLv, wpnData.Param.Lv),
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitMgc, wpnParam.m_MaxMgc, 1, wpnParam.m_LimitLv, wpnData.Param.Lv),
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitDef, wpnParam.m_MaxDef, 1, wpnParam.m_LimitLv, wpnData.Param.Lv),
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitMDef, wpnParam.m_MaxMDef, 1, wpnParam.m_LimitLv, wpnData.Param.Lv),
            };

            // These hold differences, not totals: the value at lv minus the value at the current
            // level, so equal levels give all zeros.
            int[] afterParams = new int[4] { 
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitAtk, wpnParam.m_MaxAtk, 1, wpnParam.m_LimitLv, lv) - beforeParams[0],
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitMgc, wpnParam.m_MaxMgc, 1, wpnParam.m_LimitLv, lv) - beforeParams[1],
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitDef, wpnParam.m_MaxDef, 1, wpnParam.m_LimitLv, lv) - beforeParams[2],
                EditUtility.CalcParamCorrectLv(wpnParam.m_InitMDef, wpnParam.m_MaxMDef, 1, wpnParam.m_LimitLv, lv) - beforeParams[3],
            };
            this.m_WeaponStatus.Apply(beforeParams, afterParams);

            this.m_MaterialPanel.GetUpgradeInfoPanel().Apply(getExp, this.m_Amount);

            if (wpnData.Param.MaxLv <= lv)
            {
                this.m_MaterialPanel.IsEnableIncrease = false;
            }
            else
            {
                this.m_MaterialPanel.IsEnableIncrease = true;
            }

            this.m_MaterialPanel.GetUpgradeInfoPanel().GetDecideButton().Interactable = getExp > 0;
        }

        /// <summary>
        /// Clears only the selected materials; unlike Refresh, this method neither rereads the
        /// weapon nor recomputes the preview.
        /// </summary>
        public void Reset()
        {
            this.m_MaterialPanel.ResetUseItem();
        }

        #region Callbacks
        /// <summary>
        /// Opens a yes/no window; the player's choice is passed to OnConfirmExec.
        /// </summary>
        public void OnClickExecuteButtonCallBack()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow
                .Open(CommonMessageWindow.eType.YES_NO
                    , SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponUpgradeTitle)
                    , SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponUpgrade)
                    , null
                    , OnConfirmExec);
        }
        /// <summary>
        /// Button 0 counts as yes, and any other value does nothing. A slot whose id is -1 is empty
        /// and skipped, so ids and nums stay parallel and hold only used slots; materials in slots
        /// 0 and 2 give two entries each.
        /// </summary>
        private void OnConfirmExec(int btn)
        {
            if(btn == 0)
            {
                List<int> ids = new List<int>();
                List<int> nums = new List<int>();

                for(int i=0; i<MATERIAL_NUM; i++)
                {
                    int id = this.m_MaterialPanel.GetSelectItemPanel().GetUseItemId(i);
                    int num = this.m_MaterialPanel.GetSelectItemPanel().GetUseItemNumIndex(i);

                    if(id != -1)
                    {
                        ids.Add(id);
                        nums.Add(num);
                    }
                }
                this.OnExecute.Call(m_WeaponMngID, ids, nums);
            }
        }

        #endregion

        /// <summary>
        /// Called after the upgrade has been carried out, with the success level. It disables input
        /// until OnFinish and hides the select panel's item icons. It then flies a
        /// WeaponMaterialIcon from each used slot, delaying slot i by i * MOVESPAN, and leaves the
        /// rest to LateUpdate.
        /// </summary>
        public void StartEffect(int lv)
        {
            // エフェクト中は直接タップされたくないので入力を無効にする
            SetEnableInput(false);

            this.m_SuccessLv = lv;

            // Item id per slot, read before the panel icons are hidden; -1 marks an empty slot,
            // and index i maps to m_UseMaterialIcons[i].
            int[] indexes = new int[MATERIAL_NUM] { 
              this.m_MaterialPanel.GetSelectItemPanel().GetUseItemId(0),
              this.m_MaterialPanel.GetSelectItemPanel().GetUseItemId(1),
              this.m_MaterialPanel.GetSelectItemPanel().GetUseItemId(2),
              this.m_MaterialPanel.GetSelectItemPanel().GetUseItemId(3),
              this.m_MaterialPanel.GetSelectItemPanel().GetUseItemId(4),
            };

            // 素材のアイコンは一旦オフる
            m_ErasedItemIcon = this.m_MaterialPanel.GetSelectItemPanel().GetComponentsInChildren<ItemIcon>();
            for(int i=0; i< m_ErasedItemIcon.Length; i++)
            {
                m_ErasedItemIcon[i].gameObject.SetActive(false);
            }

            int countUseItem = 0;
            for(int i=0; i<indexes.Length; i++)
            {
                if(indexes[i] != -1)
                {
                    countUseItem++;
                }
            }

            for(int i=0; i<indexes.Length; i++)
            {
                if(indexes[i] == -1)
                {
                    continue;
                }
                this.m_UseMaterialIcons[i].Apply(indexes[i]);

                // Resetting first stops any earlier tween and puts the icon back at its captured
                // start, so a later upgrade flies from the same place.
                this.m_UseMaterialIcons[i].SetStartPosition();
                this.m_UseMaterialIcons[i].MoveTo(i * MOVESPAN);

                countUseItem--;
            }
            // Removes the simulated overlay so that the gauge can later play the real result.
            this.m_ExpGauge.SetSimulateOff();
            this.m_Step = eEffectStep.Move;
        }

        /// <summary>
        /// Advances the effect one stage at a time. Each stage either waits for a condition or runs
        /// once and moves on, so FinalEffect's sound, popup and gauge setup all happen in a single
        /// frame.
        /// </summary>
        public override void LateUpdate()
        {
            base.LateUpdate();
            switch(this.m_Step)
            {
                case eEffectStep.WaitPrepare:
                    if(this.m_MixEffectScene.IsCompletePrepare())
                    {
                        this.m_Step = eEffectStep.Move;
                    }
                    break;
                // Move ends only when no material icon reports IsPlaying; an icon that was never
                // started has IsPlaying false, so it does not hold this stage up.
                case eEffectStep.Move:
                    bool isEnd = true;
                    for(int i=0; i<this.m_UseMaterialIcons.Length; i++)
                    {
                        if(this.m_UseMaterialIcons[i].IsPlaying)
                        {
                            isEnd = false;
                            break;
                        }
                    }

                    if(isEnd)
                    {
                        this.m_Step = eEffectStep.FinalEffect;
                    }

                    break;
                case eEffectStep.FinalEffect:
                    // Success levels 0, 1 and 2 each select their own voice cue; any other level
                    // plays no voice.
                    switch (this.m_SuccessLv)
                    {
                        // 武器強化成功時の音声
                        case 0: SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_005, "voice_214", true); break;
                        case 1: SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_005, "voice_216", true); break;
                        case 2: SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_005, "voice_218", true); break;
                    }

                    // 合成エフェクトを再生する音
                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.MIX_WEAPON);

                    this.m_MixEffectScene.Play();
                    this.m_UpgradePopUpCloner.GetInst<MixPopUp>().PlayIn(m_SuccessLv);

                    UserWeaponData wpnData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData(m_WeaponMngID);
                    sbyte tableID = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(wpnData.Param.WeaponID).m_ExpTableID;

                    WeaponExpDB wpnExpDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponExpDB;
                    // wpnData now holds the upgraded weapon, so maxExps spans the start level to
                    // the new level and lets the gauge animate across level-ups.
                    long[] maxExps = wpnExpDB.GetNextMaxExps(m_StartLv, wpnData.Param.Lv, tableID);
                    this.m_ExpGauge.SetExpData(
                        0,
                        m_StartLv,
                        EditUtility.GetWeaponNowExp(wpnData.Param.WeaponID, m_StartLv, m_StartExp),
                        wpnData.Param.Lv,
                        EditUtility.GetWeaponNowExp(wpnData.Param.WeaponID, wpnData.Param.Lv, wpnData.Param.Exp),
                        wpnData.Param.MaxLv,
                        maxExps);
                    this.m_ExpGauge.Play(true);
                    this.m_Step = eEffectStep.WaitFinalEffect;
                    break;
                case eEffectStep.WaitFinalEffect:
                    // When the effect scene finishes, the result window opens once, and the step
                    // returns to None so that it is not opened again on the next frame.
                    if(this.m_MixEffectScene.IsCompletePlay())
                    {
                        SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow
                            .Open(
                                CommonMessageWindow.eType.OK,
                                SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponUpgradeTitle),
                                SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponUpgradeResult),
                                null,
                                this.OnFinish);

                        this.m_Step = eEffectStep.None;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs when the result window closes, whichever button was pressed. Refresh reloads the
        /// upgraded weapon and resets the start level and EXP, input is restored, the popup plays
        /// out, and the hidden item icons are shown again.
        /// </summary>
        private void OnFinish(int btn)
        {
            this.Refresh();

            // 演出終わったので解除
            SetEnableInput(true);

            //ItemIconを復帰
            this.m_UpgradePopUpCloner.GetInst<MixPopUp>().PlayOut();
            if ( m_ErasedItemIcon != null ) {
                for ( int i=0; i<m_ErasedItemIcon.Length; i++ ) {
                    m_ErasedItemIcon[i].gameObject.SetActive( true );
                }
            }
        }
    }
}
