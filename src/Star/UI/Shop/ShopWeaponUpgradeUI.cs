/*
 * Wraps the weapon upgrade confirm group in a menu: an In, Idle, Out, End step machine runs in
 * Update, the group's execute request is relayed outward, and the upgrade result is passed back in
 * to start the effect. Setup stores the weapon management id, hooks the group's OnExecute and
 * prepares the group. PlayIn opens the group with that id and PlayOut closes it. IsMenuEnd turns
 * true once the out animations and the group's close have finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Star.UI.BackGround;
using Star.UI.Global;

namespace Star.UI.Shop
{
    /// <summary>
    /// 武器強化UI.
    /// </summary>
    public class ShopWeaponUpgradeUI : MenuUIBase
    {
        private enum eStep
        {
            Hide,

            In,
            Idle,
            Out,

            End,
        }

        /// <summary>
        /// Raised with the weapon management id and the parallel lists of material ids and counts
        /// that come from the confirm group.
        /// </summary>
        public event Action<long, List<int>, List<int>> OnClickExecuteButton;

        private eStep m_Step = eStep.Hide;

        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        private ShopWeaponUpgradeConfirmGroup m_ConfirmGroup;

        /// <summary>
        /// Weapon handed to the confirm group when the In step opens it; Setup sets it.
        /// </summary>
        [SerializeField]
        private long m_MngID;

        /// <summary>
        /// If the game system is missing or unavailable, this only logs an error, leaving m_MngID,
        /// the event hookup and the group's preparation undone.
        /// </summary>
        public void Setup(long mngID)
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null || SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Back);
            this.m_MngID = mngID;

            // The group's confirmation reaches outside callers only through this relay.
            this.m_ConfirmGroup.OnExecute += this.OnClickExecuteButtonCallBack;

            this.m_ConfirmGroup.Setup();

        }

        public override void Destroy()
        {
            this.m_ConfirmGroup.Destroy();
        }

        /// <summary>
        /// In goes to Idle only after background loading has finished, every AnimUIPlayer has left
        /// STATE_IN and the confirm group has finished playing in. Out goes to End only after every
        /// player has left STATE_OUT and the group has finished playing out.
        /// </summary>
        private void Update()
        {
            switch (this.m_Step)
            {
                case eStep.Hide:
                    break;
                case eStep.In:
                    {
                        bool isAnimEnd = true;

                        if (SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
                        {
                            isAnimEnd = false;
                        }

                        for (int i = 0; i < this.m_AnimUIPlayerArray.Length; i++)
                        {
                            if (this.m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                isAnimEnd = false;
                                break;
                            }
                        }

                        if (!this.m_ConfirmGroup.IsDonePlayIn)
                        {
                            isAnimEnd = false;
                        }

                        if (isAnimEnd)
                        {
                            this.ChangeStep(eStep.Idle);
                        }
                    }
                    break;
                case eStep.Idle:
                    break;
                case eStep.Out:
                    {
                        bool isAnimEnd = true;
                        for (int i = 0; i < this.m_AnimUIPlayerArray.Length; i++)
                        {
                            if (this.m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                isAnimEnd = false;
                                break;
                            }
                        }

                        if (!this.m_ConfirmGroup.IsDonePlayOut)
                        {
                            isAnimEnd = false;
                        }

                        if (isAnimEnd)
                        {
                            this.ChangeStep(eStep.End);
                        }
                    }
                    break;
                case eStep.End:
                    break;
            }
        }

        /// <summary>
        /// Applies the entry actions of the new step. Hide deactivates the object and In activates
        /// it, sets the weapon background and opens the group with m_MngID. Idle enables input,
        /// while Out and End disable it.
        /// </summary>
        private void ChangeStep(eStep step)
        {
            this.m_Step = step;
            switch (this.m_Step)
            {
                case eStep.Hide:
                    {
                        this.SetEnableInput(false);
                        this.gameObject.SetActive(false);
                    }
                    break;
                case eStep.In:
                    {
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(false);

                        SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Weapon, true);

                        this.m_ConfirmGroup.Open(this.m_MngID);
                    }
                    break;
                case eStep.Idle:
                    {
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(true);
                    }
                    break;
                case eStep.Out:
                    {
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(false);

                        if (this.m_ConfirmGroup.IsOpenOrIn())
                        {
                            this.m_ConfirmGroup.Close();
                        }

                        if (this.m_ConfirmGroup.IsOpenOrIn()) {
                            this.m_ConfirmGroup.Close();
                        }
                    }
                    break;
                case eStep.End:
                    this.SetEnableInput(false);
                    break;
            }

        }

        /// <summary>
        /// The step changes before the animations start, so the group is open and input is disabled
        /// before Update checks anything.
        /// </summary>
        public override void PlayIn()
        {
            this.ChangeStep(eStep.In);
            for (int i = 0; i < this.m_AnimUIPlayerArray.Length; i++)
            {
                this.m_AnimUIPlayerArray[i].PlayIn();
            }
        }

        public override void PlayOut()
        {
            this.ChangeStep(eStep.Out);

            for (int i = 0; i < this.m_AnimUIPlayerArray.Length; i++)
            {
                this.m_AnimUIPlayerArray[i].PlayOut();
            }
            this.m_ConfirmGroup.Close();
        }

        /// <summary>
        /// The owner polls this to learn that the out sequence has completed.
        /// </summary>
        public override bool IsMenuEnd()
        {
            return this.m_Step == eStep.End;
        }

        #region Callbacks

        private void OnClickExecuteButtonCallBack(long weaponMngID, List<int> itemIDs, List<int> amounts)
        {
            this.OnClickExecuteButton.Call(weaponMngID, itemIDs, amounts);
        }
        #endregion

        /// <summary>
        /// Entry point for the upgrade result; successLv is passed through to the group, where it
        /// chooses the voice and the popup.
        /// </summary>
        public void StartUpgradeEffect(int successLv)
        {
            this.m_ConfirmGroup.StartEffect(successLv);
        }
    }
}
