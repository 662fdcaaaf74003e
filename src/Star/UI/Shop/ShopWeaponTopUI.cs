/*
 * Top menu of the weapon shop, with main buttons for creating, upgrading, selling and extending
 * the limit. PlayIn first loads the weapon background and waits for it in the BGLoad step. Only
 * then does it start the animation players and open the main group. Update advances the steps by
 * polling each frame. A main button click records which button was pressed and raises
 * OnClickMainButton, and listeners read SelectButton to decide where to go. IsMenuEnd reports when
 * the out animations are done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
    public class ShopWeaponTopUI : MenuUIBase
    {
        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        private UIGroup m_MainGroup;

        private Action<bool> m_SavedBackButtonCallBack;

        /// <summary>
        /// Values match the int passed by the buttons: 0 Create, 1 Upgrade, 2 Sale, 3 LimitExtend.
        /// None is held until a button is clicked.
        /// </summary>
        public enum eMainButton
        {
            None = -1,
            Create,
            Upgrade,
            Sale,
            LimitExtend,
        }

        /// <summary>
        /// Current phase. Only ChangeStep writes it, and Update polls it each frame.
        /// </summary>
        private eStep m_Step = eStep.Hide;

        private eMainButton m_SelectButton = eMainButton.None;
        public eMainButton SelectButton
        {
            get { return m_SelectButton; }
        }
        private eClassType m_SelectClassType = eClassType.None;
        public eClassType SelectClassType
        {
            get { return m_SelectClassType; }
        }

        public event Action OnClickMainButton;

        private enum eStep
        {
            Hide,
            BGLoad,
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
        }

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;

                case eStep.BGLoad:
                    // Stays in BGLoad while any background is loading, so the in animations start
                    // only after the background is ready.
                    if (!SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
                    {
                        ChangeStep(eStep.In);
                    }
                    break;

                case eStep.In:
                    {
                        // In ends when no player is still in STATE_IN and the main group reports
                        // that its in animation is done.
                        bool IsEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                IsEnd = false;
                                break;
                            }
                        }

                        if(!m_MainGroup.IsDonePlayIn)
                        {
                            IsEnd = false;
                        }

                        if (IsEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    break;

                case eStep.Out:
                    {
                        bool IsEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                IsEnd = false;
                                break;
                            }
                        }

                        // Out ends only when both the players and the main group have finished
                        // closing.
                        if (!m_MainGroup.IsDonePlayOut)
                        {
                            IsEnd = false;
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

                case eStep.BGLoad:
                    gameObject.SetActive(true);
                    SetEnableInput(false);
                    // The background change is requested on entering BGLoad. The step itself only
                    // waits for it in Update.
                    SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(BackGround.UIBackGroundManager.eBackGroundOrderID.Low, BackGround.UIBackGroundManager.eBackGroundID.Weapon, true);
                    break;

                case eStep.In:
                    gameObject.SetActive(true);
                    SetEnableInput(false);

                    // The animations start here rather than in PlayIn, because PlayIn only enters
                    // BGLoad.
                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        m_AnimUIPlayerArray[i].PlayIn();
                    }
                    m_MainGroup.Open();
                    break;

                case eStep.Idle:
                    gameObject.SetActive(true);
                    SetEnableInput(true);
                    break;

                case eStep.Out:
                    gameObject.SetActive(true);
                    SetEnableInput(false);
                    // Starts the main group's close, and the Out step in Update waits for it to
                    // finish.
                    m_MainGroup.Close();
                    break;

                case eStep.End:
                    SetEnableInput(false);
                    break;
            }
        }

        public override void PlayIn()
        {
            // Only starts the background load. The in animations begin when Update moves to In.
            ChangeStep(eStep.BGLoad);
        }

        public override void PlayOut()
        {
            ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }
        }

        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        public void OnClickMainButtonCallBack(int btn)
        {
            // The int maps directly onto eMainButton, so 2 becomes Sale. The selection stays set
            // after the event, so listeners can read it through SelectButton.
            m_SelectButton = (eMainButton)btn;
            Action_Ext.Call(OnClickMainButton);
        }
    }
}
