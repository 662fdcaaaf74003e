/*
 * Shows a total number that pops in at 1.25× scale and then shrinks back to normal size. Digits
 * and title return to scale 1 with staggered tweens, and the digits close up into normal spacing.
 * PlayIn lays the digits out centred and starts the pop animation. Update starts the shrink tweens
 * once the pop ends, then clears IsPlaying after a fixed time, and TotalDamageDisplay polls
 * IsPlaying before calling PlayOut.
 */
using Star.UI;
using System.Collections;
using UnityEngine;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            /// <summary>
            /// 総ダメージの表示を行います.
            /// 外部で参照されている部分なので修正に注意!!!
            /// </summary>
            public class TotalDamage : MonoBehaviour
            {
                /// <summary>
                /// START_SCALE is the enlarged starting scale. Update also compares it against
                /// elapsed seconds to decide when playback ends. SCALE_START_TIME delays the
                /// title's shrink, SCALE_DURATION is the length of each tween, and SCALE_TIME is
                /// the delay spread shared across the digits.
                /// </summary>
                private const float START_SCALE = 1.25f;
                private const float SCALE_START_TIME = 0.75f;
                private const float SCALE_DURATION = 0.3f;
                private const float SCALE_TIME = 0.2f;
                private const float END_TIME = 0.0f;

                [SerializeField]
                private ImageNumbers m_Nums = default;

                [SerializeField]
                private AnimUIPlayer m_Anim = default;

                [SerializeField]
                private RectTransform m_Title = default;

                [SerializeField]
                private UnityEngine.UI.Image m_BonusImage = default;

                /// <summary>
                /// Indexed by bonus − 1, so only bonus values 1 and 2 pick a sprite.
                /// </summary>
                [SerializeField]
                private Sprite[] m_BonusSprites = default;

                /// <summary>
                /// These are the digit rects under m_Nums, built once on the first PlayIn.
                /// </summary>
                private RectTransform[] m_NumRects;
                private int m_Digit;

                private bool m_IsDoneSetup;

                private bool m_IsPlaying;
                /// <summary>
                /// Makes sure the shrink tweens are started only once per PlayIn.
                /// </summary>
                private bool m_StartScale;
                private float m_PlayTime;

                public bool IsPlaying
                {
                    get { return m_IsPlaying; }
                }

                /// <summary>
                /// 内部で使用するものをセットアップします.
                /// </summary>
                private void Setup()
                {
                    // GetComponentsInChildren includes m_Nums's own RectTransform, which comes
                    // first. The copy skips index 0 so only the children remain.
                    RectTransform[] totalRects = m_Nums.GetComponentsInChildren<RectTransform>(true);
                    m_NumRects = new RectTransform[totalRects.Length - 1];

                    for (int i = 1; i < totalRects.Length; i++)
                    {
                        m_NumRects[i - 1] = totalRects[i];
                    }
                }

                public void PlayIn(int value, int bonus)
                {
                    // Setup runs lazily, so the first PlayIn pays the cost.
                    if (!m_IsDoneSetup)
                    {
                        Setup();
                        m_IsDoneSetup = true;
                    }

                    m_Nums.SetValue(value);

                    // Zero and negative values count as one digit. Otherwise the count is
                    // floor(log10) + 1: for 1234, log10 ≈ 3.09, giving 4.
                    if (value <= 0)
                    {
                        m_Digit = 1;
                    }
                    else
                    {
                        m_Digit = (int)Mathf.Log10(value) + 1;
                    }

                    // This is the centring offset in digit widths. m_Digit / 2 is integer
                    // division, with 0.5 subtracted for even counts. For 3 digits, l = 1, giving x
                    // = w, 0, −w. For 4 digits, l = 1.5, giving x = 1.5w, 0.5w, −0.5w, −1.5w.
                    float l = m_Digit / 2;
                    if(m_Digit % 2 == 0)
                    {
                        l -= 0.5f;
                    }

                    // The width is multiplied by START_SCALE so the enlarged digits do not
                    // overlap. rect.width ignores localScale, so it is the unscaled width.
                    float width = m_NumRects[0].rect.width * START_SCALE;

                    // 開始時の大きさ位置に移動
                    for (int i = 0; i < m_NumRects.Length; i++)
                    {
                        m_NumRects[i].localScale = new Vector3(START_SCALE, START_SCALE, 1.0f);
                        // Index 0 takes the largest x, and each later index steps one width to the
                        // left.
                        m_NumRects[i].localPosition = new Vector3(l * width - width * i, 0, 1.0f);
                    }

                    // ポップで登場.
                    m_Anim.PlayIn();

                    // 数値を大きく表示
                    m_Title.localScale = new Vector3(START_SCALE, START_SCALE, 1.0f);

                    // Only bonus 1 or 2 shows the bonus image. Its animator is hidden and then
                    // played in, so the animation restarts from the start; any other value hides
                    // the image.
                    if (bonus < 3 && bonus > 0)
                    {
                        m_BonusImage.gameObject.SetActive(true);
                        m_BonusImage.sprite = m_BonusSprites[bonus - 1];
                        m_BonusImage.GetComponent<AnimUIPlayer>().Hide();
                        m_BonusImage.GetComponent<AnimUIPlayer>().PlayIn();
                    }
                    else
                    {
                        m_BonusImage.gameObject.SetActive(false);
                        m_BonusImage.GetComponent<AnimUIPlayer>().Hide();
                    }

                    // Playback state is reset, so a new PlayIn restarts the shrink logic even if
                    // the previous run had not finished.
                    m_IsPlaying = true;
                    m_StartScale = false;
                    m_PlayTime = 0.0f;
                }

                public void PlayOut()
                {
                    m_Anim.PlayOut();
                }

                void Update()
                {
                    if (m_IsPlaying)
                    {
                        // ポップで登場終了.
                        if (m_Anim.IsEnd)
                        {
                            // m_Anim.IsEnd means the pop-in has finished. The tweens start on the
                            // first frame after that.
                            if (!m_StartScale)
                            {
                                m_StartScale = true;

                                // 大きさを戻す
                                float l = m_Digit / 2;
                                if (m_Digit % 2 == 0)
                                {
                                    l -= 0.5f;
                                }

                                // Only the first m_Digit rects are tweened back, matching the
                                // digit count of the value.
                                for (int i = 0; i < m_Digit; i++)
                                {
                                    GameObject obj = m_NumRects[i].gameObject;

                                    // まず拡縮を実行して
                                    iTween.Stop(obj, "scale");
                                    Hashtable param = new Hashtable();
                                    param.Add("x", 1.0f);
                                    param.Add("y", 1.0f);
                                    param.Add("time", SCALE_DURATION);
                                    // The delay falls by SCALE_TIME / m_Digit per index. For 4
                                    // digits, the delays are 0.95, 0.90, 0.85 and 0.80 s, so the
                                    // leftmost digit shrinks first.
                                    param.Add("delay", (0.95f) - i * (SCALE_TIME / m_Digit));
                                    param.Add("easeType", iTween.EaseType.easeOutQuad);
                                    iTween.ScaleTo(obj, param);

                                    // 移動させる
                                    float width = m_NumRects[0].rect.width;

                                    // Any running move tween is stopped first, so a replay does
                                    // not stack moves.
                                    iTween.Stop(obj, "move");
                                    Hashtable param2 = new Hashtable();
                                    param2.Add("isLocal", true);
                                    param2.Add("x", l * width - width * i);
                                    param2.Add("y", 0f);
                                    param2.Add("time", SCALE_DURATION);
                                    param2.Add("delay", (0.95f) - i * (SCALE_TIME / m_Digit));
                                    param2.Add("easeType", iTween.EaseType.easeOutQuad);
                                    iTween.MoveTo(obj, param2);
                                }

                                GameObject t = m_Title.gameObject;
                                iTween.Stop(t, "scale");
                                Hashtable param1 = new Hashtable();
                                param1.Add("x", 1.0f);
                                param1.Add("y", 1.0f);
                                param1.Add("time", SCALE_DURATION);
                                // The title starts shrinking after SCALE_START_TIME, which is 0.75
                                // s.
                                param1.Add("delay", SCALE_START_TIME);
                                param1.Add("easeType", iTween.EaseType.easeOutQuad);
                                iTween.ScaleTo(t, param1);
                            }

                            // 大きさが戻ったら完了.
                            m_PlayTime += Time.deltaTime;
                            // The timer counts only after the pop-in ends, so IsPlaying clears
                            // about 1.25 s after IsEnd, once the tweens (at most 0.95 + 0.3 s)
                            // have finished.
                            if(m_PlayTime > START_SCALE)
                            {
                                m_IsPlaying = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
