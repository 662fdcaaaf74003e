/*
 * Frame of the weapon sale screen, whose content is the sale confirm panel. PlayIn with a list of
 * weapon IDs plays the in animations and opens that panel. Update waits for the background and the
 * animations. While Idle, it starts PlayOut by itself as soon as the confirm panel is hidden or
 * closing, so cancelling the confirm ends the screen. Setup routes the panel's execute to
 * OnClickExecuteButton and its cancel to CloseConfirm. IsMenuEnd turns true once the out
 * animations finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
    public class ShopWeaponSaleUI : MenuUIBase
    {
        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        private ShopWeaponSaleConfirmGroup m_ConfirmGroup;

        [SerializeField]
        private Text m_SaleAmountText;
        [SerializeField]
        private Text m_HaveNumText;

        public int MAX_SELECT = 20;

        /// <summary>
        /// Phase of the state machine. Only ChangeStep writes it.
        /// </summary>
        private eStep m_Step = eStep.Hide;

        public event Action<List<long>> OnClickExecuteButton;

        private enum eStep
        {
            Hide,
            In,
            Idle,
            Out,
            End
        }

        public void Setup()
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null
                || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(Global.GlobalSceneInfoWindow.eBackButtonIconType.Back);

            // Execute from the confirm panel is forwarded to this menu's OnClickExecuteButton with
            // the same ID list.
            m_ConfirmGroup.OnExecute += OnClickExecuteButtonCallBack;

            m_ConfirmGroup.OnCancel += CloseConfirm;
        }

        /// <summary>
        /// Closing the panel is enough to leave the screen, because the Idle step in Update sees it
        /// hidden or closing and calls PlayOut.
        /// </summary>
        public void CloseConfirm()
        {
            m_ConfirmGroup.Close();
        }

        //-------------------------------------------------------------------------------------------
        // Common Section.
        //-------------------------------------------------------------------------------------------

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;

                case eStep.In:
                    {
                        // Unlike the creation screen, In waits only for the background and the
                        // animation players, not for any panel's in animation.
                        bool IsEnd = true;
                        if (SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
                        {
                            IsEnd = false;
                        }
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                IsEnd = false;
                                break;
                            }
                        }

                        if (IsEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    // Polled every Idle frame, so the menu stays Idle only while the confirm panel
                    // is open or opening.
                    if (m_ConfirmGroup.IsHideOrOut())
                    {
                        PlayOut();
                    }
                    break;

                case eStep.Out:
                    {
                        // Out finishes once no player is in STATE_OUT. The confirm panel's close
                        // is not waited for here.
                        bool IsEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                IsEnd = false;
                                break;
                            }
                        }

                        if (IsEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    break;
            }
        }

        private void ChangeStep(eStep step)
        {
            m_Step = step;

            switch (m_Step)
            {
                case eStep.Hide:
                    SetEnableInput(false);
                    gameObject.SetActive(false);
                    break;

                case eStep.In:
                    gameObject.SetActive(true);
                    SetEnableInput(false);
                    SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(BackGround.UIBackGroundManager.eBackGroundOrderID.Low, BackGround.UIBackGroundManager.eBackGroundID.Weapon, true);
                    break;

                case eStep.Idle:
                    gameObject.SetActive(true);
                    SetEnableInput(true);
                    break;

                case eStep.Out:
                    gameObject.SetActive(true);
                    SetEnableInput(false);
                    // Closes the panel only if it is open or opening, so entering Out from any
                    // step leaves it closing.
                    if(m_ConfirmGroup.IsOpenOrIn())
                    {
                        m_ConfirmGroup.Close();
                    }
                    break;

                case eStep.End:
                    SetEnableInput(false);
                    break;
            }
        }

        /// <summary>
        /// Entry point that also opens the confirm panel with the given weapon IDs. The
        /// parameterless PlayIn leaves the panel as it is.
        /// </summary>
        public void PlayIn(List<long> list)
        {
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }

            // The panel opens in the same call that enters In, before any Update can reach Idle
            // and check whether it is hidden.
            m_ConfirmGroup.Open(list);
        }

        public override void PlayIn()
        {
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }
        }

        public override void PlayOut()
        {
            ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }

            //もし出てる状態で戻るボタンを押されたらとじちゃう
            if(m_ConfirmGroup.IsOpen())
            {
                m_ConfirmGroup.Close();
            }
        }

        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        //-------------------------------------------------------------------------------------------

        public void OnClickExecuteButtonCallBack(List<long> mngIDs)
        {
            // Only forwards the list. The selling itself is done by whatever subscribes to
            // OnClickExecuteButton.
            Action_Ext.Call(OnClickExecuteButton, mngIDs);
        }
    }
}
