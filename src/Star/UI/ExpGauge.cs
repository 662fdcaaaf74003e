/*
 * Animates an experience bar, a level label and a remaining-exp label from a before state to an
 * after state, and can draw a projected gain on top. Callers load data with one of the SetExpData
 * overloads, which reset the shown level and exp to the before values and redraw through
 * UpdateExpObj, and then call Play. Update then advances m_NowLv and m_NowExp each frame until
 * they reach the after values, and it fires a level-up pop on each level crossed. SetSimulateGauge
 * turns on a separate overlay that Update eases toward a target rate until SetSimulateOff is
 * called. The sound handle started by Play is kept, so SkipUpdateExp, the end of the animation and
 * OnDestroy can stop it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    public class ExpGauge : MonoBehaviour
    {
        [SerializeField] private Image m_ExpGaugeBodyObj;
        [SerializeField] private Text m_LevelText;
        /// <summary>
        /// Fetched from the level text in Setup. It is switched on once the shown level reaches the
        /// max, and nothing in this class switches it off.
        /// </summary>
        private Outline m_Outline;

        [SerializeField] private Text m_GetText;
        [SerializeField] private Text m_NextText;

        [SerializeField] private bool m_IsFriendshipMode;
        [SerializeField] private LevelUpPop[] m_LevelUpImageObj;
        /// <summary>
        /// Filled by Setup in the same order as m_LevelUpImageObj. PopUpLevelUp indexes both arrays
        /// with the same slot, so Setup must run before any level-up pop.
        /// </summary>
        private RectTransform[] m_LevelUpImageObjRectTransform;
        /// <summary>
        /// Next pop slot to use. It wraps back to 0, so pops are reused round-robin when more
        /// levels are gained than there are pops.
        /// </summary>
        private int m_LevelUpPopUpUseIdx = 0;
        [SerializeField] private bool m_DisplayMaxLevel = true;

        private int m_MaxLevel;
        private long m_RewardExp;
        private long m_BeforeExp;
        private long m_AfterExp;
        private long m_NowExp;
        private int m_BeforeLv;
        private int m_AfterLv;
        private int m_NowLv;
        /// <summary>
        /// Exp needed to clear each level, indexed by the level's offset from m_BeforeLv: entry k
        /// belongs to level m_BeforeLv + k.
        /// </summary>
        private long[] m_NeedExps;
        private bool m_IsPlaying;

        private SoundHandler m_SoundHandler = null;

        [SerializeField] private Image m_ExtendGauge;
        [SerializeField] private GameObject m_SimulateGaugeObj;
        [SerializeField] private Image m_SimulateGauge;
        private float SIMURATE_GAUGE_SPEED = 3f;
        private float SIMURATE_GAUGE_SPEED_RATE = 4f;
        bool m_Simulate = false;
        /// <summary>
        /// Target overlay rate measured in levels: the integer part counts whole projected levels
        /// and the fraction is the progress into the next one.
        /// </summary>
        float m_SimulateRate = 0f;
        /// <summary>
        /// Rate currently drawn. Update moves it toward m_SimulateRate a little each frame.
        /// </summary>
        float m_SimulateRateDisp = 0f;
        int m_SimulateAddLv = 0;
        long m_SimulateExp;
        long m_SimulateNeedExp;


        public bool IsPlaying { get { return m_IsPlaying; } }
        void OnDestroy()
        {
            StopSE();
        }

        public LevelUpPop[] GetLevelUpPops()
        {
            return m_LevelUpImageObj;
        }
        public void Setup()
        {
            if (m_LevelUpImageObj != null && m_LevelUpImageObj.Length > 0)
            {
                m_LevelUpImageObjRectTransform = new RectTransform[m_LevelUpImageObj.Length];
                for (int i = 0; i < m_LevelUpImageObj.Length; ++i)
                {
                    m_LevelUpImageObjRectTransform[i] = m_LevelUpImageObj[i].GetComponent<RectTransform>();
                    m_LevelUpImageObjRectTransform[i].localScale = Vector3.one;
                    m_LevelUpImageObj[i].gameObject.SetActive(false);
                }
            }
            if(m_LevelText != null)
            {
                m_Outline = m_LevelText.GetComponent<Outline>();
            }
        }

        void Update()
        {
            if (m_IsPlaying == true)
            {
                // The per-second fill speed equals the need for the current level, so each level
                // takes about one second to fill, whatever its size.
                float speedMax = (float)m_NeedExps[m_NowLv - m_BeforeLv];

                // Example: a need of 600 with a 0.016 s frame gives 9.6, truncated to 9, plus 1,
                // so 10 exp are added this frame. The +1 keeps the bar moving even when the
                // product truncates to 0.
                m_NowExp += (uint)(speedMax * Time.deltaTime) + 1u;

                // On the final level the value is clamped, so the bar stops exactly at the after
                // exp instead of overshooting.
                if((m_NowLv == m_AfterLv) && (m_NowExp > m_AfterExp))
                {
                    m_NowExp = m_AfterExp;
                }
                // When a level that is not the final one is crossed, any carry-over exp is dropped
                // and the next level starts from 0.
                if (m_AfterLv > m_NowLv && m_NowExp >= m_NeedExps[m_NowLv - m_BeforeLv])
                {
                    m_NowLv++;
                    m_NowExp = 0;

                    this.PopUpLevelUp();
                }
                // Finished: snap to the exact after values, end the animation and stop the gauge
                // sound.
                if (m_NowLv >= m_AfterLv && m_NowExp >= m_AfterExp)
                {
                    m_NowLv = m_AfterLv;
                    m_NowExp = m_AfterExp;

                    m_IsPlaying = false;
                    StopSE();
                }
                UpdateExpObj();
            }
                // The simulate overlay runs independently of m_IsPlaying. It rewrites the level
                // and remaining labels every frame, overwriting what UpdateExpObj wrote.
                if (this.m_Simulate)
            {
                // Simulate Mode
                int digit = 3; 
                if (m_IsFriendshipMode == true)
                {
                    digit = 2;
                }

                if (m_LevelText != null)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // The shown level is the current level plus the projected extra levels.
                    int disp_lv = m_NowLv + m_SimulateAddLv;
                    sb.Append(disp_lv.ToString().PadLeft(digit));
                    if (disp_lv >= m_MaxLevel)
                    {
                        if (m_Outline != null)
                        {
                            m_Outline.enabled = true;
                        }
                        sb.Insert(0, "<color=#FFBE41>");
                        sb.Append("</color>");
                    }
                    else if (disp_lv > m_BeforeLv)
                    {
                        UIUtility.GetIncreaseString(sb);
                    }
                    if (m_DisplayMaxLevel)
                    {
                        sb.Append(" / ");
                        sb.Append(m_MaxLevel.ToString().PadLeft(digit));
                    }

                    m_LevelText.text = sb.ToString();
                }
                if (m_NextText != null)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // This compares against m_BeforeLv, not m_NowLv. Once the projected level
                    // reaches the max, the remaining label shows dashes.
                    if (m_MaxLevel > m_BeforeLv + m_SimulateAddLv)
                    {
                        sb.Length = 0; sb.Append((m_SimulateNeedExp - m_SimulateExp).ToString().PadLeft(9));
                        m_NextText.text = sb.ToString();
                    }
                    else
                    {
                        if (m_NextText != null)
                        {
                            m_NextText.text = "--".PadLeft(9);
                        }
                    }
                }

                // ゲージ
                float speed = SIMURATE_GAUGE_SPEED * (1 + (int)(Mathf.Abs(m_SimulateRate - m_SimulateRateDisp)) * SIMURATE_GAUGE_SPEED_RATE);
                // The easing speed is SIMURATE_GAUGE_SPEED scaled by the whole number of levels
                // still apart. A gap of 2.5 gives 3 × (1 + 2 × 4) = 27 per second, and a gap of
                // 0.5 gives 3. Each branch moves toward the target and clamps so it never
                // overshoots.
                if (m_SimulateRateDisp < m_SimulateRate)
                {
                    m_SimulateRateDisp += speed * Time.deltaTime;
                    if (m_SimulateRateDisp > m_SimulateRate)
                    {
                        m_SimulateRateDisp = m_SimulateRate;
                    }
                }
                if (m_SimulateRateDisp > m_SimulateRate)
                {
                    m_SimulateRateDisp -= speed * Time.deltaTime;
                    if (m_SimulateRateDisp < m_SimulateRate)
                    {
                        m_SimulateRateDisp = m_SimulateRate;
                    }
                }
                if (m_ExtendGauge.gameObject.activeSelf == false)
                {
                    m_ExtendGauge.gameObject.SetActive(true);
                }
                // The extend gauge shows only the first level of the projection, clamped to 0..1.
                m_ExtendGauge.fillAmount = Mathf.Clamp(m_SimulateRateDisp, 0, 1.0f);
                // The second overlay appears once the projection passes a whole level. SetActive
                // is called only when that state changes.
                if (m_SimulateGaugeObj.activeSelf != (m_SimulateRateDisp >= 1.0f))
                {
                    m_SimulateGaugeObj.SetActive(m_SimulateRateDisp >= 1.0f);
                }
                // Shows the fractional part of the displayed rate: at 2.3 the extend gauge is full
                // and this one shows 0.3.
                m_SimulateGauge.fillAmount = Mathf.Clamp(m_SimulateRateDisp - (int)m_SimulateRateDisp, 0, 1.0f);
            }
            else
            {
                if (m_ExtendGauge != null && m_ExtendGauge.gameObject.activeSelf == true)
                {
                    m_ExtendGauge.gameObject.SetActive(false);
                }
                if (m_SimulateGaugeObj != null && m_SimulateGaugeObj.activeSelf == true)
                {
                    m_SimulateGaugeObj.SetActive(false);
                }
            }
        }

        //----------------------------------------------------------------------------
        // 開始＞再生＞終了
        //----------------------------------------------------------------------------
        public void Play( bool playSE=true )
        {
            m_IsPlaying = true;
            // There is nothing to animate without a need table, or when the before and after
            // states are identical. In those cases the sound is stopped instead of started.
            if( m_NeedExps==null || ( m_BeforeLv== m_AfterLv && m_BeforeExp == m_AfterExp ) ) // シートがないor経験値量が等しい
            {
                m_IsPlaying = false;
            }
            if( m_IsPlaying==true && playSE==true )
            {
                PlaySE();
            }
            else
            {
                StopSE();
            }
        }
        /// <summary>
        /// ハンドルなしでSEだけ再生するパターンもあるので関数分けておく
        /// </summary>
        void PlaySE()
        {
            // Any existing handle is stopped and released first, so only one gauge sound is
            // tracked at a time.
            if( m_SoundHandler != null )
            {
                StopSE();
            }
            // The handle is kept so that StopSE can later stop it and remove it from the sound
            // manager.
            m_SoundHandler = new SoundHandler();
            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_EXP_GAUGE, m_SoundHandler );
        }
        void StopSE()
        {
            // Does nothing when no handle is held, so OnDestroy, Play and the finish path can all
            // call it freely.
            if( m_SoundHandler != null )
            {
                m_SoundHandler.Stop();
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.RemoveHndl( m_SoundHandler );
                m_SoundHandler = null;
            }
        }

        /// <summary>
        /// こちらは変動状態を使用しないで、単純に経験値情報のみを適用する。
        /// </summary>
        /// <param name="level"></param>
        /// <param name="nowexp"></param>
        /// <param name="maxLevel"></param>
        /// <param name="needExp"></param>
        public void SetExpData(int level, long nowexp, int maxLevel, long needExp)
        {
            // Before and after are the same, so Play will not animate. The single-entry need table
            // covers only the current level.
            m_RewardExp = 0;
            m_BeforeLv = level;
            m_BeforeExp = nowexp;
            m_AfterLv = level;
            m_AfterExp = nowexp;
            m_MaxLevel = maxLevel;
            m_NeedExps = new long[] { needExp };

            m_NowLv = m_BeforeLv;
            m_NowExp = m_BeforeExp;

            UpdateExpObj();
        }
        /// <summary>
        /// シュミレートした経験値量を反映させる。増減がなくても呼び出して反映してください。
        /// </summary>
        /// <param name="rewardExp"></param>
        public void SetRewardExp(long rewardExp)
        {
            m_RewardExp = rewardExp;

            UpdateExpObj();
        }
        /// <summary>
        /// 戦闘終了後に変動する経験値を使用する演出の設定
        /// </summary>
        /// <param name="rewardExp"></param>
        /// <param name="beforeLevel"></param>
        /// <param name="beforeExp"></param>
        /// <param name="afterLevel"></param>
        /// <param name="afterExp"></param>
        /// <param name="maxLevel"></param>
        public void SetExpData(long rewardExp, int beforeLevel, long beforeExp, int afterLevel, long afterExp, int maxLevel, long[] needExp)
        {
            m_RewardExp = rewardExp;
            m_BeforeLv = beforeLevel;
            m_BeforeExp = beforeExp;
            m_AfterLv = afterLevel;
            m_AfterExp = afterExp;
            m_MaxLevel = maxLevel;
            // The array is stored as given. Entry k must be the need for level beforeLevel + k,
            // and Update reads it up to index afterLevel - beforeLevel.
            m_NeedExps = needExp;

            if (m_GetText != null)
            {
                // The gain label shows the reward with a leading plus sign, for example "+450".
                m_GetText.text = "+" + m_RewardExp.ToString();
            }

            // The animation always starts from the before state.
            m_NowLv = m_BeforeLv;
            m_NowExp = m_BeforeExp;

            UpdateExpObj();
        }

        /// <summary>
        /// 増量分を控えておいてゲージを予測して増量する。必要経験値量は比率なのでそのままのものを保持しておく。
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="needExp"></param>
        /// <param name="addLv"></param>
        public void SetSimulateGauge(long exp, long needExp, int addLv)
        {
            this.m_SimulateAddLv = addLv;
            m_SimulateExp = exp;
            m_SimulateNeedExp = needExp;
            // Rate = fraction of the current level plus whole added levels. For example, exp 300,
            // need 600 and addLv 2 give 2.5.
            this.m_SimulateRate = exp / (float)needExp;
            this.m_Simulate = true;

            m_SimulateRate += addLv;


            // Both overlays copy the body gauge's size and position so they sit exactly over it.
            this.m_SimulateGaugeObj.GetComponent<RectTransform>().sizeDelta = m_ExpGaugeBodyObj.GetComponent<RectTransform>().sizeDelta;
            m_SimulateGaugeObj.GetComponent<RectTransform>().position = m_ExpGaugeBodyObj.GetComponent<RectTransform>().position;
            this.m_ExtendGauge.GetComponent<RectTransform>().sizeDelta = m_ExpGaugeBodyObj.GetComponent<RectTransform>().sizeDelta;
            m_ExtendGauge.GetComponent<RectTransform>().position = m_ExpGaugeBodyObj.GetComponent<RectTransform>().position;
        }
        /// <summary>
        /// シミュレートゲージ表示の解除
        /// </summary>
        public void SetSimulateOff()
        {
            // Resetting the displayed rate as well makes the next simulation ease up from empty.
            this.m_SimulateRate = 0;
            m_SimulateRateDisp = 0;

            this.m_Simulate = false;
        }

        private void PopUpLevelUp()
        {
            //セットアップされてなかったのでスルー
            if (m_LevelUpImageObj == null || m_LevelUpImageObj.Length <= 0)
            {
                return;
            }

            // Plays the pop in the current slot and moves it to the last sibling so it draws above
            // the other pops.
            m_LevelUpImageObj[m_LevelUpPopUpUseIdx].Play();
            m_LevelUpImageObjRectTransform[m_LevelUpPopUpUseIdx].SetAsLastSibling();

            ++m_LevelUpPopUpUseIdx;
            if (m_LevelUpPopUpUseIdx >= m_LevelUpImageObj.Length)
            {
                m_LevelUpPopUpUseIdx = 0;
            }

            // A level-up sound plays with every pop, separate from the gauge sound handle.
            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_LV_UP);
        }

        // レベルアップポップ削除
        public void HidePopUp()
        {
            // Hides every pop without resetting the rotation slot.
            for(int eachCnt = 0; eachCnt < m_LevelUpImageObj.Length; eachCnt++)
            {
                m_LevelUpImageObj[eachCnt].gameObject.SetActive(false);
            }
        }

        public void SkipUpdateExp()
        {
            // Only one pop fires here, however many levels are skipped.
            if (m_NowLv < m_AfterLv)
            {
                this.PopUpLevelUp();
            }
            m_NowLv = m_AfterLv;
            m_NowExp = m_AfterExp;

            m_IsPlaying = false;
            StopSE();

            UpdateExpObj();
        }
        private void UpdateExpObj()
        {
            //----------------------------------------------------------------------------
            // レベル表示
            //----------------------------------------------------------------------------
            int digit = 3;
            if (m_IsFriendshipMode == true)
            {
                digit = 2;
            }

            // 文字列
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Length = 0;
            if (m_LevelText != null)
            {
                // A level of 0 or below leaves the label empty.
                if (m_NowLv <= 0)
                {
                    m_LevelText.text = string.Empty;

                }
                else
                {
                    sb.Append(m_NowLv.ToString().PadLeft(digit));
                    // At or above the max, the number is wrapped in a rich-text color tag and the
                    // outline is enabled. Below the max, a level gained since the start hands the
                    // builder to UIUtility.GetIncreaseString.
                    if (m_NowLv >= m_MaxLevel)
                    {
                        if(m_Outline != null)
                        {
                            m_Outline.enabled = true;
                        }
                        sb.Insert(0, "<color=#FFBE41>");
                        sb.Append("</color>");
                    }
                    else if (m_NowLv > m_BeforeLv)
                    {
                        UIUtility.GetIncreaseString(sb);
                    }
                    if (m_DisplayMaxLevel)
                    {
                        sb.Append(" / ");
                        sb.Append(m_MaxLevel.ToString().PadLeft(digit));
                    }

                    m_LevelText.text = sb.ToString();
                }
            }
            if (m_MaxLevel > m_NowLv)
            {
                // Example: with needs {1000, 1200}, before level 5, and now level 6 with 300 exp,
                // the index is 1 and the need is 1200. The label then shows 900 padded to 9
                // characters and the bar fills 0.25.
                int cnt = m_NowLv - m_BeforeLv;
                // Falls back to the current exp when the index lies outside the table, which makes
                // the bar full.
                long needExp = m_NowExp;
                if (m_NeedExps != null)
                {
                    if (cnt >= 0 && cnt < m_NeedExps.Length)
                    {
                        needExp = m_NeedExps[m_NowLv - m_BeforeLv];
                    }
                    if (m_NextText != null)
                    {
                        sb.Length = 0; sb.Append((needExp - m_NowExp).ToString().PadLeft(9));
                        m_NextText.text = sb.ToString();
                    }
                }
                m_ExpGaugeBodyObj.fillAmount = (float)m_NowExp / (float)needExp;
            }
            else
            {
                // At the max level the remaining label shows dashes and the bar is full.
                if (m_NextText != null)
                {
                    m_NextText.text = "--".PadLeft(9);
                }

                m_ExpGaugeBodyObj.fillAmount = 1.0f;
            }
        }

        public void SetLevelText(Text text)
        {
            // Setup fetches the outline from the label, so a label swapped in here keeps the old
            // m_Outline until Setup runs again.
            m_LevelText = text;
        }
    }
}
