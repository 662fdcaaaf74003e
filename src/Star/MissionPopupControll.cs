/*
 * Animates one mission pre-completion popup. SetUp fills its texts from a mission package and
 * places it above its rest position. Update then moves it through slide-in, hold and slide-out,
 * and finally destroys its own GameObject. m_TimeUp is the countdown for the current phase and is
 * clamped at 0. MissionManager polls IsEnd and starts the slide-out with SetAutoDestroy, and a
 * click on the Base button starts it early.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    public class MissionPopupControll : MonoBehaviour 
    {
        /// <summary>
        /// IsEnd and the click handler compare against &lt;= Loop, so the order of these values
        /// matters.
        /// </summary>
        public enum eStep
        {
            FadeIn = 0,
            Loop = 1,
            FadeOut = 2,
            End = 3,
        }

        /// <summary>
        /// Seconds left in the current phase: 0.5 for each slide and 2.5 for the hold.
        /// </summary>
        float m_TimeUp = 0.0f;
        eStep   m_State;
        Transform   m_SetNode;

        /// <summary>
        /// LISTUP_HI scales the slide distance, and LISTUP_POINT sets the rest height, which is y =
        /// -60.
        /// </summary>
        const float LISTUP_HI = 104.0f;
        const float LISTUP_POINT = 60.0f;

        /// <summary>
        /// Needs a Canvas on this object and a Base child that carries a CustomButton. The camera
        /// is set only if GameSystem/UICamera exists, and each text is set only where its named
        /// Text child is found.
        /// </summary>
        public void SetUp(IMissionPakage ppakage)
        {
            //カメラセット
            GameObject UICamera = GameObject.Find("GameSystem/UICamera");
            if (UICamera != null)
            {
                Canvas canvas = gameObject.GetComponent<Canvas>();
                canvas.worldCamera = UICamera.GetComponent<Camera>();
            }

            //SetMessage
            {
                Text    text = UIUtility.FindHrcObject(transform, "TargetText", typeof(Text)) as Text;
                if (text != null)
                {
                    text.text =  ppakage.GetTargetMessage();
                }

                text = UIUtility.FindHrcObject(transform, "CategoryText", typeof(Text)) as Text;
                if (text != null)
                {
                    // Categories without a case keep whatever category text the prefab had.
                    switch (ppakage.m_Type)
                    {
                        case eMissionCategory.Day:
                            text.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabNormal);
                            break;

                        case eMissionCategory.Week:
                            text.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabLimit);
                            break;

                        case eMissionCategory.Unlock:
                            text.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabDay);
                            break;

                        case eMissionCategory.Event:
                            text.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionTabDrop);
                            break;
                    }
                }
            }

            //開始位置セット
            m_TimeUp = 0.5f;
            m_SetNode = UIUtility.FindHrcTransform(transform, "Base");
            
            // Starts at y 104; the first FadeIn frame jumps to about 44 and the slide continues
            // down from there.
            m_SetNode.localPosition = Vector3.up * LISTUP_HI;
            
            m_SetNode.GetComponent<Star.UI.CustomButton>().AddListerner(OnClickCallBack);
            
            m_State = eStep.FadeIn;
        }

        // Update is called once per frame
        public void Update () 
        {
            // The timer is clamped at 0 before the switch, so each phase sees exactly 0 on its
            // last frame.
            m_TimeUp -= Time.deltaTime;
            if (m_TimeUp <= 0.0f)
            {
                m_TimeUp = 0.0f;
            }

            switch (m_State)
            {
                case eStep.FadeIn:
                    // y = 2·104·t − 60, running from 44 at t = 0.5 down to −60 at t = 0.
                    m_SetNode.localPosition = (m_TimeUp*2.0f) * Vector3.up * LISTUP_HI - Vector3.up*LISTUP_POINT;
                    if (m_TimeUp <= 0.0f)
                    {
                        // Entering Loop in the same frame the timer reaches 0 keeps IsEnd false
                        // until the 2.5-second hold has run out.
                        m_TimeUp = 2.5f;
                        m_State = eStep.Loop;
                    }
                    break;

                // Loop does nothing itself; the manager ends it by calling SetAutoDestroy once
                // IsEnd is true.
                case eStep.Loop:
                    break;

                case eStep.FadeOut:
                    // y = 416·(0.5 − t) − 60, running from −60 at t = 0.5 up to 148 at t = 0, so
                    // the popup slides up and away.
                    m_SetNode.localPosition = (0.5f - m_TimeUp) * Vector3.up * LISTUP_HI*2.0f*2.0f - Vector3.up*LISTUP_POINT;

                    if (m_TimeUp <= 0.0f)
                    {
                        m_State = eStep.End;
                    }
                    break;

                case eStep.End:
                    Destroy(gameObject);
                    break;
            }
        }

        public bool IsEnd()
        {
            // True only after the hold timer has run out and before any slide-out has begun;
            // FadeOut and End return false.
            if ((m_TimeUp <= 0.0f) && (m_State <= eStep.Loop))
            {
                return true;
            }
            return false;
        }

        public void SetAutoDestroy()
        {
            // Resets the timer to 0.5 for the slide-out, which starts from y −60.
            m_TimeUp = 0.5f;
            m_State = eStep.FadeOut;
        }

        void    OnClickCallBack()
        {
            // Clicks during the slide-in or the hold start the slide-out; later clicks are
            // ignored.
            if (m_State <= eStep.Loop)
            {
                SetAutoDestroy();
            }
        }
    }
}
