/*
 * Shows a friendship level number and an experience bar, and can animate the bar from a start
 * level and experience to an end pair. Apply reads the current progress and the next-level
 * requirement from NamedFriendshipExpDB. Play stores the start and end values and sets the Play
 * step. Update then raises m_Exp each frame and bumps the level when the bar fills, raising
 * m_OnLevelUp and the level-up pop. At the target it redraws the final values and raises
 * m_OnFinishPlay. Skip jumps straight to that final state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// 名前付き親密度ゲージ
    /// </summary>
    public class FriendshipGauge : MonoBehaviour
    {
        // ゲージ増加速度
        const float GAUGE_SPEED = 100f;
        
        //==============================================================================
        enum eStep
        {
            None = 0, // なし.
            Play = 1, // ゲージ増加演出.
        }

        //==============================================================================
        [SerializeField] ImageNumbers m_ImageNumber;

        [SerializeField]Image m_Gauge;
        [SerializeField]Text m_TextValue;

        [SerializeField]
        LvupPopPlayer m_LvPopPlayer;

        eStep       m_Step;        // ステップ.
        int         m_Lv;          // 開始レベル.
        long        m_Exp;         // 開始経験値.
        int         m_AfterLv;     // 終了レベル.
        long        m_AfterExp;    // 終了経験値.
        sbyte       m_TableID;     // テーブルID.
        long        m_NextExp;     // 次のレベルまでに必要な経験値.

        //==============================================================================
        /// <summary>
        /// まだ演出中か.
        /// </summary>
        public bool IsPlaying()
        {
            return (m_Step != eStep.None);
        }
        
        public event Action m_OnLevelUp;

        //==============================================================================
        /// <summary>
        /// 終了
        /// </summary>
        public event Action m_OnFinishPlay;

        //==============================================================================
        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Apply(int friendship, long exp, sbyte expTableID)
        {
            //...テキスト更新.
            m_ImageNumber.SetValue(friendship);

            //...バーの表示設定.
            NamedFriendshipExpDB expDb = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedFriendshipExpDB;

            // このレベルで貯めた経験値.
            long currentExp = expDb.GetCurrentExp(friendship, exp, expTableID);
            // 次のレベルまでに必要な経験値.
            int nextExp = expDb.GetNextExp(friendship, expTableID);

            // A requirement of zero or less shows a full bar with "--"; Update also treats a
            // requirement of zero as the end.
            if(nextExp <= 0){
                m_TextValue.text = "--";
                m_Gauge.fillAmount = 1.0f;
            }else{
                // Shows the experience still needed; for example, 30 of 120 shows 90 and a fill of
                // 0.25.
                m_TextValue.text = (nextExp - currentExp).ToString();
                m_Gauge.fillAmount = (float)currentExp / (float)nextExp;
            }
        }

        //==============================================================================
        /// <summary>
        /// ゲージ増加演出を再生する.
        /// </summary>
        public void Play(int friendship, long exp, int afterFrendship, long afterExp, sbyte expTableID)
        {
            //...初期表示.
            this.Apply(friendship, exp, expTableID);

            //...ステップをPLAYにする.
            m_Step = eStep.Play;
            m_Lv = friendship;
            m_Exp = exp;
            m_AfterLv = afterFrendship;
            m_AfterExp = afterExp;
            m_TableID = expTableID;

            NamedFriendshipExpDB expDb = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedFriendshipExpDB;
            // Cached requirement that Update uses both as the per-second fill rate and as the
            // level-up threshold.
            m_NextExp = expDb.GetNextExp(m_Lv, m_TableID);
        }
        
        //==============================================================================
        /// <summary>
        /// スキップ
        /// </summary>
        public void Skip()
        {
            // Draws the target values directly; no m_OnLevelUp is raised for the levels passed
            // over.
            this.Apply(m_AfterLv, m_AfterExp, m_TableID);
            m_OnFinishPlay.Call();
            m_Step = eStep.None;
        }

        //==============================================================================
        /// <summary>
        /// Update処理.
        /// </summary>
        void Update()
        {
            switch (m_Step)
            {
            // 未再生.
            case eStep.None:
                break;
            // 再生中.
            case eStep.Play:
                if (m_NextExp > 0)
                {
                    // Adds one full level's requirement per second, so each level fills in about a
                    // second. The +1 keeps progress moving when the frame's share truncates to
                    // zero; for example, 120 at deltaTime 0.016 adds 1 + 1 = 2.
                    m_Exp += (long)(m_NextExp * Time.deltaTime) + 1;

                    //...レベルアップしてたら次のレベルのゲージを貯める演出.
                    NamedFriendshipExpDB expDb = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedFriendshipExpDB;
                    // GetCurrentExp turns the running m_Exp into progress within m_Lv before
                    // comparing it with the requirement; at most one level is gained per frame.
                    if (expDb.GetCurrentExp(m_Lv, m_Exp, m_TableID) >= m_NextExp &&
                        m_NextExp != 0)
                    {
                        ++m_Lv;

                        //...テキスト反映.
                        m_ImageNumber.SetValue(m_Lv);

                        //...次のレベルの経験値を更新.
                        m_NextExp = expDb.GetNextExp(m_Lv, m_TableID);
                        
                        m_OnLevelUp.Call();
                        
                        m_LvPopPlayer.Play();
                    }
                    //...表示反映.
                    this.Apply(m_Lv, m_Exp, m_TableID);
                }

                //...終了条件.
                if ((m_Lv >= m_AfterLv && m_Exp >= m_AfterExp) ||
                    m_NextExp == 0)
                {
                    // Redraws with the exact target values so any overshoot from the per-frame
                    // steps is not shown.
                    this.Apply(m_AfterLv, m_AfterExp, m_TableID);
                    m_OnFinishPlay.Call();
                    m_Step = eStep.None;
                }
                break;
            }
        }

        //==============================================================================
        /// <summary>
        /// レベルポップアップ非表示.
        /// </summary>
        public void HidePop()
        {
           m_LvPopPlayer.HidePopUp(); 
        }
    }
}
