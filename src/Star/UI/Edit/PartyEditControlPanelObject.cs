/*
 * Base for the party edit control panels. A mode number decides visibility: -2 hides the panel and
 * any other value shows it. A per-frame countdown marks the panel's layout for rebuild while
 * frames remain. Subclasses set m_RepaintFrame when their content changes, and they call
 * base.Update and base.SetMode to keep both behaviours.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	パーティ編成画面の制御パネルの基底クラス.
     */
    //==============================================================================
    public class PartyEditControlPanelObject : MonoBehaviour
    {
        //==============================================================================
        /**
         * 定数.
         */
        //==============================================================================
        public const int PARTYEDIT_CONTROLLPANEL_MODE_DISACTIVE = -2;
        /// <summary>
        /// The two base modes are negative, so they cannot clash with subclass modes such as 0 and
        /// 1.
        /// </summary>
        public const int PARTYEDIT_CONTROLLPANEL_MODE_ACTIVE = -1;
        /// <summary>
        /// Number of frames a rebuild keeps being requested. For example, 150 frames is about 2.5
        /// seconds at 60 fps.
        /// </summary>
        public const int DEFAULT_REPAINT_FRAMES = 150;



        //==============================================================================
        /*!
         *	@brief	パネル表示更新フレーム数.出来るだけ削減したい.
         */
        //==============================================================================
        protected int               m_RepaintFrame = 0;


        //==============================================================================
        /*!
         *	@brief	毎フレーム更新.
         */
        //==============================================================================
        protected virtual void Update()
        {
            //更新残りフレーム数が正である場合、毎フレーム更新を行う.
            if (0 < m_RepaintFrame)
            {
                // Only this panel's RectTransform is marked. The counter goes down by one per
                // frame and stops at 0, and a negative value behaves the same as 0.
                LayoutRebuilder.MarkLayoutForRebuild(this.transform as RectTransform);
                --m_RepaintFrame;
            }
        }
        //==============================================================================
        /*!
         *	@brief	表示更新の残りフレーム数を取得.
         */
        //==============================================================================
        public virtual int GetRepaintFrame() { return m_RepaintFrame; }

        //==============================================================================
        /*!
         *	@brief	モードチェンジ.
         */
        //==============================================================================
        public virtual void SetMode(int mode)
        {
            // Only -2 hides the panel; every other value, including unknown ones, activates it.
            if (mode != PARTYEDIT_CONTROLLPANEL_MODE_DISACTIVE)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
