/*
 * Animates one character slot on the result screen. It plays an exp gauge and then a friendship
 * gauge, each inside its own window that animates in and out. Callers fill the slot with SetData,
 * SetExpData and SetFriendshipData, then start a phase with PlayExp or PlayFriendship. Update
 * moves m_Step through In, the increase, and Stop by polling the window animators and gauges, and
 * callers watch Step to know when a phase has ended.
 */
using Star.UI;
using UnityEngine;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            public class ResultCharaData : MonoBehaviour
            {
                /// <summary>
                /// 演出段階.
                /// </summary>
                public enum eStep
                {
                    /// <summary>
                    /// ExpIn, Exp, ExpStop is the exp phase, and FriendshipIn, Friendship,
                    /// FriendshipStop is the friendship phase. Update never leaves a Stop step by
                    /// itself.
                    /// </summary>
                    None=0,
                    ExpIn,      // 経験値登場中.
                    Exp,        // 経験値増加中.
                    ExpStop,    // 経験値増加停止中.
                    FriendshipIn,   // 好感度登場中
                    Friendship,  // 好感度増加中
                    FriendshipStop,  // 好感度増加停止中
                }


                [SerializeField]
                private AnimUIPlayer m_ExpWindowAnim = default;
                [SerializeField]
                private AnimUIPlayer m_FriendshipWindowAnim = default;

                [SerializeField]
                private LimitBreakIcon m_LBIcon = null;

                /// <summary>
                /// Set only by SetData. While it is false, both skip methods do nothing.
                /// </summary>
                bool m_IsExist = false;
                public bool IsExist
                {
                    get
                    {
                        return m_IsExist;
                    }
                }

                [SerializeField]
                private ExpGauge m_EXPGauge = default;
                [SerializeField]
                private FriendshipGauge m_FriendshipGauge = default;

                /// <summary>
                /// m_Exist and m_NoExist are shown one at a time: Setup shows the empty version and
                /// SetData shows the filled one.
                /// </summary>
                [SerializeField]
                private GameObject m_Exist = default ;
                [SerializeField]
                private GameObject m_NoExist = default;

                private eStep m_Step = eStep.None;
                public eStep Step
                {
                    get
                    {
                        return m_Step;
                    }
                }




                private float m_TimeCount = 0.0f;

                // 好感度用変数
                int m_Friendship;   // 好感度レベル
                /// <summary>
                /// These hold the before and after friendship values from SetFriendshipData until
                /// FriendshipIn starts the gauge with them.
                /// </summary>
                long m_FriendshipExp;   // 好感度経験値
                int m_AfterFrendship;   // 更新後好感度レベル
                long m_AfterFriendshipExp;   // 更新後好感度経験値
                sbyte m_FriendshipExpTableID;

                /// <summary>
                /// This resets the slot to its empty look. A slot whose SetData is never called
                /// stays empty.
                /// </summary>
                public void Setup()
                {
                    m_EXPGauge.Setup();
                    m_Exist.SetActive(false);
                    m_NoExist.SetActive(true);
                }


                void Update()
                {
                    // Each phase waits for the other window's exit animation. A window that is
                    // waiting gets PlayOut, and the window for this phase plays in only from
                    // STATE_HIDE. The gauge starts once that window reaches STATE_WAIT.
                    switch (m_Step)
                    {
                        case eStep.None:
                            //なにもしない
                            break;

                        // EXP登場中.
                        case eStep.ExpIn:

                            // 好感度ウィンドウのOutに遷移中なら、OutAnimとEXPゲージの移行を終え次第すぐに演出を終了させるのでこれ以上の動きは無い
                            if (m_FriendshipWindowAnim.State == AnimUIPlayer.STATE_WAIT)
                            {
                                // If the friendship window is still showing, it is sent out first.
                                m_FriendshipWindowAnim.PlayOut();
                            }

                            if (m_ExpWindowAnim.State == AnimUIPlayer.STATE_HIDE)
                            {
                                // 好感度ウィンドウのIn中なら、Inを終えるのを待つ
                                m_ExpWindowAnim.PlayIn();
                            }
                            else if (m_ExpWindowAnim.State == AnimUIPlayer.STATE_WAIT)
                            {
                                // EXPゲージ側の処理
                                m_EXPGauge.Play(false);
                                // Play(false) starts the exp fill, and the slot then waits for
                                // IsPlaying to become false.
                                m_Step = eStep.Exp;
                            }
                            break;

                        // EXP増加中.
                        case eStep.Exp:

                            // Expがすべて完了したら
                            if (!m_EXPGauge.IsPlaying)
                            {
                                m_Step = eStep.ExpStop;
                            }
                            break;

                        // 信頼度登場/遷移中
                        case eStep.FriendshipIn:

                            // EXPゲージの表示不要なアイテムの非表示
                            m_EXPGauge.HidePopUp();

                            // EXPゲージのOutに遷移中なら、OutAnimを終え次第すぐに好感度ウィンドウのアニメーションに移行するので、これ以上の動きは無い
                            if (m_ExpWindowAnim.State == AnimUIPlayer.STATE_WAIT)
                            {
                                m_ExpWindowAnim.PlayOut();
                            }

                            if (m_FriendshipWindowAnim.State == AnimUIPlayer.STATE_HIDE)
                            {
                                // 好感度ウィンドウのIn中なら、Inを終えるのを待つ
                                m_FriendshipWindowAnim.PlayIn();
                            }
                            else if (m_FriendshipWindowAnim.State == AnimUIPlayer.STATE_WAIT)
                            {
                                // 信頼度バー用演出
                                m_FriendshipGauge.Play(m_Friendship, m_FriendshipExp, m_AfterFrendship, m_AfterFriendshipExp, m_FriendshipExpTableID);
                                m_Step = eStep.Friendship;
                            }
                            break;

                        // 信頼度更新中
                        case eStep.Friendship:

                            // 好感度バーがすべて完了したら
                            if (!m_FriendshipGauge.IsPlaying())
                            {
                                m_Step = eStep.FriendshipStop;
                            }
                            break;
                    }

                    m_TimeCount += Time.deltaTime;
                }

                /// <summary>
                /// キャラ設定.
                /// </summary>
                public void SetData(int limitBreak)
                {
                    // This sets the limit break icon and switches the slot to its filled look.
                    m_LBIcon.SetValue(limitBreak);
                    m_Exist.SetActive(true);
                    m_NoExist.SetActive(false);
                    m_IsExist = true;
                }

                /// <summary>
                /// Exp情報を設定.
                /// </summary>
                public void SetExpData(long rewardExp, int beforeLevel, long beforeExp, int afterLevel, long afterExp, int maxLevel, long[] needExps)
                {
                    // The values are handed straight to the exp gauge. Animation starts only with
                    // PlayExp.
                    m_EXPGauge.SetExpData(rewardExp, beforeLevel, beforeExp, afterLevel, afterExp, maxLevel, needExps);
                }

                public void PlayExp()
                {
                    // Setting the step is all this does. Update then drives the window and gauge
                    // from the next frame.
                    m_Step = eStep.ExpIn;
                }

                public void SetFriendshipData(int beforeLevel, long beforeExp, int afterLevel, long afterExp, sbyte expTableID)
                {
                    m_Friendship = beforeLevel;
                    m_FriendshipExp = beforeExp;
                    m_AfterFrendship = afterLevel;
                    m_AfterFriendshipExp = afterExp;
                    m_FriendshipExpTableID = expTableID;
                    // The gauge is shown at its before value straight away, while the after value
                    // waits until the friendship phase plays.
                    m_FriendshipGauge.Apply(beforeLevel, beforeExp, expTableID);
                }

                public void PlayFriendship()
                {
                    m_Step = eStep.FriendshipIn;
                }

                public void SkipExp()
                {
                    // Empty slots are ignored, so callers can skip every slot without checking.
                    if (!m_IsExist)
                    {
                        return;
                    }

                    m_EXPGauge.SkipUpdateExp();
                }

                public void SkipFriendship()
                {
                    if (!m_IsExist)
                    {
                        return;
                    }

                    m_FriendshipGauge.Skip();
                }

                public void SetEnableRenderLevelUpPop()
                {
                    // This deactivates every exp level-up popup and hides the friendship popup.
                    for (int i = 0; i < m_EXPGauge.GetLevelUpPops().Length; i++)
                    {
                        m_EXPGauge.GetLevelUpPops()[i].gameObject.SetActive(false);
                    }

                    m_FriendshipGauge.HidePop();
                }
            }
        }
    }
}
