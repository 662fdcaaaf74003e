/*
 * Shows the master character illustration with an entry and exit animation, driven by a small step
 * machine that Update advances each frame. PlayIn and PlayOut set the step and start every
 * animator in m_AnimUIPlayerArray. Update then waits for the illustration to finish loading before
 * it drives the separate master animator. When the entry animation settles, the registered
 * callback runs once and input is enabled; when the exit animation reaches its hidden state, the
 * illustration is destroyed and IsMenuEnd starts returning true. ChangeStep is the only place in
 * this class that changes the object's active flag and input.
 */
using UnityEngine;
using Star.UI;
using System;

namespace Star.UI
{
    public class MasterDisplayUI : MenuUIBase
    {
        /// <summary>
        /// Lifecycle order is Hide, In, Idle, Out, End; Update polls the current value, and
        /// ChangeStep applies the visibility and input settings for it.
        /// </summary>
        private enum eStep
        {
            Hide = 0,
            In,
            Idle,
            Out,
            End,
        };

        /// <summary>
        /// Starts as Hide, the enum's zero value, so Update does nothing until PlayIn is called.
        /// </summary>
        private eStep m_Step;

        /// <summary>
        /// Invoked from Update at the moment the master entry animation reaches its wait state,
        /// just before the step becomes Idle.
        /// </summary>
        private System.Action m_OnCompletePlayIn = null;

        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray = null;

        [SerializeField]
        private UnityEngine.RectTransform m_OffsetObj = null;

        //Chara
        [SerializeField]
        private MasterIllust m_MasterIllust = null;

        [SerializeField]
        private AnimUIPlayer m_MasterAnim = null;

        public void SetCompletePlayInCallBack(Action action)
        {
            m_OnCompletePlayIn = action;
        }

        /// <summary>
        /// Only checks that GameSystem exists and is available, logging an error otherwise; it sets
        /// up no state of this class.
        /// </summary>
        public void Setup()
        {


            //GameSystem まだ準備ができていない
            if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

        }

        public void SetSortOrder(UIDefine.eSortOrderTypeID sortOrder, int offset)
        {
            this.GetComponent<FixSortOrder>().SetSortOrder(sortOrder, offset);
        }

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;
                case eStep.In:
                    {
                        // Nothing proceeds until the illustration has loaded, so the master
                        // animation is not started on an unloaded image.
                        if (m_MasterIllust.IsDoneLoad() == true)
                        {
                            // Starts the entry only from the hidden or outgoing state, so later
                            // frames in this step do not restart it while it plays.
                            if (m_MasterAnim.State == AnimUIPlayer.STATE_HIDE || m_MasterAnim.State == AnimUIPlayer.STATE_OUT)
                            {
                                m_MasterAnim.PlayIn();
                            }

                            // Reaching the wait state ends the entry; switching to Idle right
                            // after the callback keeps it from firing again on later frames.
                            if (m_MasterAnim.State == AnimUIPlayer.STATE_WAIT)
                            {
                                Action_Ext.Call(m_OnCompletePlayIn);
                                this.ChangeStep(eStep.Idle);
                            }

                        }
                    }
                    break;
                case eStep.Idle:
                    {

                    }
                    break;

                case eStep.Out:
                    {
                        if (m_MasterIllust.IsDoneLoad() == true)
                        {
                            // Starts the exit only from the wait or entering state; later frames
                            // see another state and do not restart it.
                            if (m_MasterAnim.State == AnimUIPlayer.STATE_WAIT || m_MasterAnim.State == AnimUIPlayer.STATE_IN)
                            {
                                m_MasterAnim.PlayOut();
                            }

                            // HIDE after PlayOut marks the out-animation's end. The
                            // illustration is destroyed before the step reports End.
                            if (m_MasterAnim.State == AnimUIPlayer.STATE_HIDE)
                            {
                                m_MasterIllust.Destroy();
                                this.ChangeStep(eStep.End);
                            }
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
        /// Stores the step first, then applies that step's side effects; End leaves the object
        /// active and only turns input off.
        /// </summary>
        private void ChangeStep(eStep step)
        {
            m_Step = step;
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                        this.SetEnableInput(false);
                        this.gameObject.SetActive(false);

                    }
                    break;
                case eStep.In:
                    {
                        // The object is activated because Unity runs Update only on active
                        // objects, and the In step is advanced there.
                        this.gameObject.SetActive(true);
                        this.SetEnableInput(false);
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
                    }
                    break;
                case eStep.End:
                    {
                        this.SetEnableInput(false);
                    }
                    break;
            }


        }

        /// <summary>
        /// 演出開始
        /// </summary>
        public override void PlayIn()
        {

            this.ChangeStep(eStep.In);


            for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
            {
                m_AnimUIPlayerArray[i].PlayIn();

            }

            // The In step in Update waits on IsDoneLoad before it plays the master animation.
            m_MasterIllust.ApplyCurrentEquip();
        }

        /// <summary>
        /// 演出終了
        /// </summary>
        public override void PlayOut()
        {
            // The Out step in Update waits for the illustration to be loaded and then for the
            // master animator to reach its hidden state.
            this.ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }
        }

        /// <summary>
        /// UIが完全に閉じたかどうか.
        /// </summary>
        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        /// <summary>
        /// Masterアニメーションを停止済みか
        /// </summary>
        public bool IsIdle()
        {
            return m_Step == eStep.Idle;
        }
    }
}
