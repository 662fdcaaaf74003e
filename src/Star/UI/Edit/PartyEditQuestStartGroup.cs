/*
 * Wraps the quest-start overlay of the party edit screen. It shows the party-confirmed image and,
 * on request, swaps it for a cannot-edit warning for 3 seconds. Open resets to the confirmed
 * image. ShowWarning starts the timer, and Update counts it down only while the group is Idle,
 * then restores the image and plays the warning out.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	出撃時パーティ編成画面 グルーピングオブジェクト.
     */
    //==============================================================================
    public class PartyEditQuestStartGroup : UIGroup
    {
        //==============================================================================
        /*!
         *	@brief	出撃パーティ確定！画像.
         */
        //==============================================================================
        [SerializeField,Tooltip("出撃パーティ確定！画像.")]
        private GameObject  m_SortiePartyComfirmed = null;

        //==============================================================================
        /*!
         *	@brief	確定しているため変更は出来ません。画像.
         */
        //==============================================================================
        [SerializeField, Tooltip("確定しているため変更は出来ません。画像.")]
        private AnimUIPlayer    m_UnableEditWarningAnim = null;


        /// <summary>
        /// Seconds left on the warning; 0 or less means no warning is pending.
        /// </summary>
        private float           m_Timer;

        //==============================================================================
        /*!
         *	@brief	グループを開く.編成不可状態の警告は非表示.
         */
        //==============================================================================
        public override void Open()
        {
            m_SortiePartyComfirmed.SetActive(true);
            // Opening always hides the warning, even if its timer was still running.
            m_UnableEditWarningAnim.Hide();

            base.Open();
        }
        public void ShowWarning()
        {
            m_SortiePartyComfirmed.SetActive(false);
            m_UnableEditWarningAnim.Show();

            // Calling this again while the warning is showing restarts the full 3 seconds.
            m_Timer = 3.0F;
        }

        //==============================================================================
        /*!
         *	@brief	毎フレーム更新.
         */
        //==============================================================================
        public override void Update()
        {
            base.Update();

            // The countdown pauses whenever the group is not Idle.
            if (this.State == eState.Idle && 0F < m_Timer)
            {
                m_Timer -= Time.deltaTime;
                // This runs once per warning. The timer drops below 0 here, and the 0F < m_Timer
                // guard then stops further ticks.
                if (m_Timer < 0F)
                {
                    m_SortiePartyComfirmed.SetActive(true);
                    m_UnableEditWarningAnim.PlayOut();
                }
            }
        }
    }
}
