/*
 * Menu that lists event quest groups. Setup adds one row per entry in the list it is given and
 * connects each row's click to OnClickGroupButtonCallBack. A click stores the group ID and starts
 * the out animation right away. Update moves through Hide, In, Idle, Out and End as the animation
 * players and the main group finish, and IsMenuEnd reports End so the owner can read
 * SelectGroupID.
 */
using System.Collections.Generic;
using UnityEngine;

using Star.UI.Global;

namespace Star.UI.Quest
{
    public class QuestGroupSelectUI : MenuUIBase
    {
        public enum eButton
        {
            None = -1,

            Group,
        }

        enum eStep
        {
            Hide = 0,

            In,
            Idle,
            Out,
            End,
        }

        eStep m_Step;
        eButton m_SelectButton = eButton.None;
        public eButton SelectButton { get { return m_SelectButton; } }
        /// <summary>
        /// Stays -1 until a group is clicked.
        /// </summary>
        int m_SelectGroupID = -1;
        public int SelectGroupID { get { return m_SelectGroupID; } }
        
        [SerializeField]
        AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        UIGroup m_MainGroup;

        [SerializeField]
        ScrollViewBase m_Scroll;

        /// <summary>
        /// groupDataList must not be null. An empty list leaves the scroll with no rows.
        /// </summary>
        public void Setup(List<QuestManager.EventGroupData> groupDataList)
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null
                || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Back);

            m_Scroll.Setup();

            for (int i = 0; i < groupDataList.Count; i++)
            {
                // Each row stores its position i together with its group ID.
                QuestGroupItemData item_data = new QuestGroupItemData(i, groupDataList[i].m_GroupID);

                // Each new row starts with no click handlers, so this is its only one.
                item_data.OnClick += OnClickGroupButtonCallBack;

                m_Scroll.AddItem(item_data);
            }
        }


        void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    {

                    }
                    break;

                case eStep.In:
                    {
                        bool isPlayInEnd = true;

                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            // Only STATE_IN counts as still playing, so a player that never
                            // started its in animation does not hold the step back.
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                isPlayInEnd = false;
                                break;
                            }
                        }

                        if(!m_MainGroup.IsDonePlayIn)
                        {
                            isPlayInEnd = false;
                        }

                        if(isPlayInEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    {

                    }
                    break;

                case eStep.Out:
                    {
                        bool isPlayOutEnd = true;

                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            // Only a player still in STATE_OUT holds back End. The main group must
                            // also report that its out animation is done.
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                isPlayOutEnd = false;
                                break;
                            }
                        }

                        if(!m_MainGroup.IsDonePlayOut)
                        {
                            isPlayOutEnd = false;
                        }

                        if(isPlayOutEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Stores the step and applies its side effects. Idle is the only step that enables input,
        /// and Hide is the only one that deactivates the object.
        /// </summary>
        void ChangeStep(eStep step)
        {
            m_Step = step;
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                        SetEnableInput(false);
                        gameObject.SetActive(false);
                    }
                    break;
                case eStep.In:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);

                        //インしてない状態でアウトが呼ばれ、AnimUIPlayer.Playedが127から進まないまま演出終了したケースがあったので
                        m_MainGroup.Open();
                    }
                    break;
                case eStep.Idle:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(true);
                    }
                    break;
                case eStep.Out:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);

                        //インしてない状態でアウトが呼ばれ、AnimUIPlayer.Playedが127から進まないまま演出終了したケースがあったので
                        m_MainGroup.Close();
                    }
                    break;
                case eStep.End:
                    {

                        SetEnableInput(false);
                    }
                    break;
            }

        }

        /// <summary>
        /// The In step opens the main group through ChangeStep, and the animation players are
        /// started after it.
        /// </summary>
        public override void PlayIn()
        {
            ChangeStep(eStep.In);
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }

            m_MainGroup.Open();
        }

        public override void PlayOut()
        {
            ChangeStep(eStep.Out);
            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }

            m_MainGroup.Close();
        }

        /// <summary>
        /// True only once both the players and the main group have finished their out animations.
        /// </summary>
        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        /// <summary>
        /// Unlike the friend menu, a click here starts the out animation directly. The owner reads
        /// SelectGroupID once IsMenuEnd is true.
        /// </summary>
        public void OnClickGroupButtonCallBack(int groupID)
        {
            m_SelectButton = eButton.Group;
            m_SelectGroupID = groupID;
            PlayOut();
        }

    }

}
