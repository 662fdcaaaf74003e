/*
 * Tracks up to three Unity touches per frame and derives per-finger state, a left-hand and
 * right-hand view, single taps, double taps and flicks. A lazily created singleton (Create, then
 * Inst) must have Update called once per frame before any query. Update matches each touch to a
 * slot by finger ID, refreshes positions through UpdateTouchInfo, assigns or reassigns hands by
 * screen half, and finally frees slots whose finger disappeared. Distance thresholds are fixed at
 * construction from the screen size, and the query methods only read the state the last Update
 * left behind.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// タッチの入力系
    /// </summary>
    /// 【補足】
    /// ダブルタッチ、フリックの取得はまともに対応できていない状態です。
    public sealed class InputTouch
    {
        /// <summary>
        /// eMax is the size of the per-hand tables, not a hand.
        /// </summary>
        public enum eHandID { eRight = 0, eLeft, eMax }

        //タッチ時のデータ
        public struct TOUCH_INFO
        {
            /// <summary>
            /// m_CurrentPos and m_OldPos hold positions rebuilt from m_DiffFromStart, so they stay
            /// at the start point until movement passes THRESHOLD_SAMETOUCH_PIX; m_RawPos keeps the
            /// unfiltered screen position.
            /// </summary>
            public Vector2 m_StartPos, m_CurrentPos, m_OldPos;
            /// <summary>
            /// Each stores a unit direction in x and y and the distance in z, or all zero when the
            /// distance is under the threshold.
            /// </summary>
            public Vector3 m_DiffFromStart, m_DiffFromPrev;
            public Vector2 m_RawPos;
            public TouchPhase m_TouchPhase;
            public int m_FingerID;
            /// <summary>
            /// m_bTrigger is set when a touch ends without leaving the same-touch radius;
            /// UpdateTouchInfo never clears it.
            /// </summary>
            public bool m_bAvailable, m_bTrigger;

        }

        /// <summary>
        /// Sentinel for an unused slot or hand mapping; the search helpers return the same -1 when
        /// nothing matches.
        /// </summary>
        private const int INVALIDATE_IDX = -1;  //マイナスのインデックスは無効
		public const int TOUCH_MAX = 3;   //タッチの最大値

        /// <summary>
        /// These ratios are multiplied by the shorter screen side in the constructor; on a
        /// 1920x1080 screen this gives 1.08 pixels.
        /// </summary>
        private const float THRESHOLD_SAMETOUCH_RATIO       = 0.001f;   //縦横どちらか短い方の一定以下の移動比率(ミリ単位の目安指定)
        private const float THRESHOLD_SAMEDBLTOUCH_RATIO    = 0.001f;   //縦横どちらか短い方の一定以下の移動比率(ミリ単位の目安指定)
        /// <summary>
        /// Same scaling: 1080 × 0.0005 = 0.54 pixels of movement between frames counts as a flick.
        /// </summary>
        private const float THRESHOLD_FLICK_RATIO           = 0.0005f;   //縦横どちらか短い方の一定以下の移動比率(ミリ単位の目安指定)
        /// <summary>
        /// Compared with accumulated Time.deltaTime, so the double-tap window is measured in
        /// seconds of frame time.
        /// </summary>
        private const float THRESHOLD_DBLTOUCH_FRAME = 10.0f;   //ダブルタップ判定するための時間
        /// <summary>
        /// Multiplied by Screen.width; at width 1000 a hand must travel 250 pixels horizontally
        /// from where it was taken before it can switch sides.
        /// </summary>
        private const float THRESHOLD_SWITCH_HAND_COEFF     = 0.25f;        //画面のX座標に対して、左右どちらかの画面に切り替えるかどうか判定するための比率で指定

        //----------------------------
        // 同じ場所に指が置かれたと判定する距離・時間
        //--------------------------
        public float THRESHOLD_SAMETOUCH_PIX;
        public float THRESHOLD_SAMEDBLTOUCH_PIX;
        private float THRESHOLD_SWITCH_HAND;
        public float THRESHOLD_FLICK;


        //ダブルタッチの情報
        private struct DOUBLE_TOUCH_INFO
        {
            public Vector2 m_StartPos;
            public int     m_FingerID;
            public float m_Time;
            /// <summary>
            /// Counts qualifying releases of the finger; IsTrigger reports a double tap once it
            /// reaches two.
            /// </summary>
            public int m_TouchCnt;  //1フレームで何回タッチイベントが取得できたかを元に割り出す
            public void Clear()
            {
                // Only the finger ID is reset, because availability is judged solely by it.
                m_FingerID = INVALIDATE_IDX;
            }
            public void Start(int fingerID, Vector2 startPos)
            {
                m_StartPos = startPos;
                m_FingerID = fingerID;
                // Elapsed time restarts on every Start, so each new press opens a full window for
                // its entry.
                m_Time = 0.0f;
                m_TouchCnt = 0;
            }
            public bool IsAvailable()
            {
                return (m_FingerID != INVALIDATE_IDX);
            }
            public bool IsTrigger()
            {
                return (m_TouchCnt >= 2);
            }
        }
        /// <summary>
        /// 共有情報
        /// </summary>
        private TOUCH_INFO[]        m_TouchInfo = new TOUCH_INFO[TOUCH_MAX];
        /// <summary>
        /// Double-tap entries are kept apart from m_TouchInfo and are allocated independently on
        /// each press.
        /// </summary>
        private DOUBLE_TOUCH_INFO[] m_DblTouchInfo = new DOUBLE_TOUCH_INFO[TOUCH_MAX];

        //左手と右手の情報
        private TOUCH_INFO[] m_HandTouchInfo = new TOUCH_INFO[(int)eHandID.eMax];

        //左手・右手にはどのインデックスの情報が対応しているか
        private int[] m_HandIdToIdx = new int[(int)eHandID.eMax];


        /// <summary>
        /// Written only by the cleanup scan at the end of Update and read through
        /// GetAvailableTouchCnt.
        /// </summary>
        private int m_AvailableTouchCnt;

         //インスタンス
        static private InputTouch m_Instance = null;
        private InputTouch()
        {
            // The shorter side is used so the thresholds come out the same in portrait and
            // landscape.
            this.THRESHOLD_SAMETOUCH_PIX    = (Screen.width > Screen.height ? Screen.height : Screen.width) * THRESHOLD_SAMETOUCH_RATIO;
            this.THRESHOLD_SAMEDBLTOUCH_PIX = (Screen.width > Screen.height ? Screen.height : Screen.width) * THRESHOLD_SAMEDBLTOUCH_RATIO;
            this.THRESHOLD_FLICK            = (Screen.width > Screen.height ? Screen.height : Screen.width) * THRESHOLD_FLICK_RATIO;
            // Computed once here; later resolution changes do not update these thresholds.
            this.THRESHOLD_SWITCH_HAND = Screen.width * THRESHOLD_SWITCH_HAND_COEFF;
         }

        //インスタンス取得
        static public InputTouch Inst { get { return m_Instance; } }

        /// <summary>
        /// Builds the instance only the first time but runs Init on every call; Inst returns null
        /// until Create has run.
        /// </summary>
        static public void Create()
        {
            if (m_Instance == null)
            {
                m_Instance = new InputTouch();
            }
            m_Instance.Init();
        }
        public void Init()
        {
            // Only availability flags are reset; hand mappings and double-tap entries keep their
            // values.
            for (int i = 0; i < TOUCH_MAX; i++)
            {
                m_TouchInfo[i].m_bAvailable = false;
            }
        }
        public void Update()
        {
            // Touches beyond TOUCH_MAX are ignored this frame; e.g. with five fingers down only
            // the first three entries of Unity's list are read.
            int touchCnt = (TOUCH_MAX < Input.touchCount ? TOUCH_MAX : Input.touchCount);
            //-------------------------
            // ダブルタッチ判定のための作業
            //-------------------------
            for (int i = 0; i < TOUCH_MAX; i++)
            {
                // Expiry runs before new touches are read, so a double tap that triggered last
                // frame stays visible to queries only until this point.
                if (m_DblTouchInfo[i].IsAvailable())
                {
                    m_DblTouchInfo[i].m_Time += Time.deltaTime;
                    if (m_DblTouchInfo[i].m_Time >= THRESHOLD_DBLTOUCH_FRAME
                        || m_DblTouchInfo[i].IsTrigger())   //判定できたら削除
                    {
                        m_DblTouchInfo[i].Clear();
                    }
                }
            }

            //-------------------------

			int idx = 0;
            // Bit mask of slots refreshed this frame, bit i for slot i; the cleanup below frees
            // any slot whose bit stays clear.
            int availableCnt = 0;
            for (idx = 0; idx < touchCnt; idx++)
            {
                var tpInf = Input.GetTouch(idx);
                // A canceled touch leaves its slot out of the mask, so the slot and any hand bound
                // to it are released at the end of this Update.
                if (tpInf.phase == TouchPhase.Canceled) { continue; }

                Vector2 newPos = tpInf.position;
                //---------------
                // サーチ
                //--------------
                int touchSearchIdx = SearchTouchInfo(tpInf.fingerId);   //省略した場合は新規にどんどん登録されてタッチバグる
                int dblTouchSearchIdx = SearchDoubleTouchInfo(tpInf.fingerId);
                TouchPhase cur_phase = tpInf.phase; //新しいフレーム

                //----------------------------
                // 情報の処理の仕方は、現在のフェイズで分別してあげると分かりやすい
                //----------------------------
                switch (tpInf.phase)
                {
                    //--------------------
                    // タップした瞬間の判定
                    //--------------------
                    case TouchPhase.Began:
                        //touchInfo...
                        touchSearchIdx = GetEmptyTouchInfo();
                        // Began ignores the finger-ID search and takes the first unavailable slot;
                        // if all three are in use the touch gets no slot and no hand.
                        if (touchSearchIdx >= 0)
                        {
                            m_TouchInfo[touchSearchIdx].m_FingerID      = tpInf.fingerId;
                            m_TouchInfo[touchSearchIdx].m_StartPos      = newPos;
                            m_TouchInfo[touchSearchIdx].m_CurrentPos    = newPos;
                            m_TouchInfo[touchSearchIdx].m_OldPos        = newPos;
                            m_TouchInfo[touchSearchIdx].m_DiffFromStart = Vector3.zero;
                            m_TouchInfo[touchSearchIdx].m_DiffFromPrev  = Vector3.zero;
 
                            // On a press, a touch on the left half takes the left hand if it is
                            // free; anything else, including a left-half touch when the left hand
                            // is taken, goes to the right hand if that is free. At width 1000 a
                            // press at x 300 with no hands bound becomes the left hand.
                            if (m_HandIdToIdx[(int)eHandID.eLeft] == INVALIDATE_IDX
                                && IsThisTouchOnHand(newPos, eHandID.eLeft))
                            {
                                m_HandIdToIdx[(int)eHandID.eLeft] = touchSearchIdx;
                                MakeHandTouchInfo(eHandID.eLeft, m_TouchInfo[touchSearchIdx], newPos);
                            }
                            else if (m_HandIdToIdx[(int)eHandID.eRight] == INVALIDATE_IDX)
                            {
                                m_HandIdToIdx[(int)eHandID.eRight] = touchSearchIdx;
                                MakeHandTouchInfo(eHandID.eRight, m_TouchInfo[touchSearchIdx], newPos);
                            }

                        }
                        //double touch
                        dblTouchSearchIdx = GetEmptyDoubleTouchInfo();
                        if (dblTouchSearchIdx >= 0)
                        {
                            m_DblTouchInfo[dblTouchSearchIdx].Start(tpInf.fingerId, newPos);
                        }
                        break;
                    //------------------------
                    // スワイプを含め、タップ時にフリックを検索する。
                    //------------------------
                    case TouchPhase.Stationary:
                    case TouchPhase.Moved:
                        // Only a hand that is both off its side and moved THRESHOLD_SWITCH_HAND
                        // away from where that hand was taken gives up its slot. It moves to the
                        // other hand only when that hand is free.
                        if (touchSearchIdx >= 0)
                        {
                            UpdateTouchInfo(ref m_TouchInfo[touchSearchIdx], newPos);

                            //↓↓ 片手操作をしているときに、2点タッチになった場合には切り替えます(座標そのままになるので、演出で滑らかになるようにしてください)

                            //左手に他の指でのタッチがきた時は入れ替えます ※この時、フリックは検知されないので、両手で同時に操作すると何も取れません
                            if (!IsThisTouchOnHand(newPos, eHandID.eLeft) && m_HandIdToIdx[(int)eHandID.eLeft] == touchSearchIdx)
                            {
                                // Example at width 1000: a left hand taken at x 300 is released
                                // once the finger is past x 500 and at least 250 away, i.e. at x
                                // 550 or beyond; it becomes the right hand only if the right hand
                                // is unbound.
                                if (Mathf.Abs(newPos.x - m_HandTouchInfo[(int)eHandID.eLeft].m_StartPos.x) >= THRESHOLD_SWITCH_HAND)
                                {
                                    if (IsThisTouchOnHand(newPos, eHandID.eRight)
                                        && m_HandIdToIdx[(int)eHandID.eRight] == INVALIDATE_IDX)
                                    {
                                        m_HandIdToIdx[(int)eHandID.eRight] = touchSearchIdx;
                                        MakeHandTouchInfo(eHandID.eRight, m_TouchInfo[touchSearchIdx], newPos);
                                    }
                                    // The left hand is released even when the right hand is busy,
                                    // leaving this finger with no hand.
                                    m_HandIdToIdx[(int)eHandID.eLeft] = INVALIDATE_IDX;
                                }
                            }
                            //右手に他の指でのタッチがきた時は入れ替えます
                            else if (!IsThisTouchOnHand(newPos, eHandID.eRight)
                                && m_HandIdToIdx[(int)eHandID.eRight] == touchSearchIdx)
                            {
                                // Mirror of the left case, measured from where the right hand was
                                // taken.
                                if (Mathf.Abs(newPos.x - m_HandTouchInfo[(int)eHandID.eRight].m_StartPos.x) >= THRESHOLD_SWITCH_HAND)
                                {
                                    if (IsThisTouchOnHand(newPos, eHandID.eLeft)
                                        && m_HandIdToIdx[(int)eHandID.eLeft] == INVALIDATE_IDX)
                                    {
                                        m_HandIdToIdx[(int)eHandID.eLeft] = touchSearchIdx;
                                        MakeHandTouchInfo(eHandID.eLeft, m_TouchInfo[touchSearchIdx], newPos);
                                    }
                                    m_HandIdToIdx[(int)eHandID.eRight] = INVALIDATE_IDX;
                                }
                            }
                            //↑↑ 片手操作をしているときに、2点タッチになった場合には切り替えます



                            //左右の手の情報を更新します
                            if (m_HandIdToIdx[(int)eHandID.eLeft] == touchSearchIdx)
                            {
                                UpdateTouchInfo(ref m_HandTouchInfo[(int)eHandID.eLeft], newPos);
                            }
                            else if (m_HandIdToIdx[(int)eHandID.eRight] == touchSearchIdx)
                            {
                                UpdateTouchInfo(ref m_HandTouchInfo[(int)eHandID.eRight], newPos);
                            }
                        }
                        break;
                    //-------------
                    // タップ終了時のデータ(トリガー)
                    //--------------
                    case TouchPhase.Ended:
                        if (touchSearchIdx >= 0)
                        {
                            // Passing true lets a release inside the same-touch radius set
                            // m_bTrigger.
                            UpdateTouchInfo(ref m_TouchInfo[touchSearchIdx], newPos, true);
                            if (m_HandIdToIdx[(int)eHandID.eLeft] == touchSearchIdx)
                            {
                                UpdateTouchInfo(ref m_HandTouchInfo[(int)eHandID.eLeft], newPos, true);
                            }
                            else if (m_HandIdToIdx[(int)eHandID.eRight] == touchSearchIdx)
                            {
                                UpdateTouchInfo(ref m_HandTouchInfo[(int)eHandID.eRight], newPos, true);
                            }
                        }
                        // The release counts toward the first pending double-tap entry for this
                        // finger that started within THRESHOLD_SAMEDBLTOUCH_PIX of the release
                        // point; UpdateTouchCnt repeats the distance test.
                        for (int d = 0; d < TOUCH_MAX; d++)
                        {
                            if (m_DblTouchInfo[d].m_FingerID == tpInf.fingerId
                                && Vector2.Distance(newPos, m_DblTouchInfo[d].m_StartPos) <= THRESHOLD_SAMEDBLTOUCH_PIX)
                            {
                                UpdateTouchCnt(d, newPos);
                                break;
                            }
                        }
                        break;
                }


                // Even on Ended the slot is marked available with phase Ended for this frame,
                // which is what DetectTriggerOfSingleTouch looks for; next frame the finger is
                // gone and the slot is freed.
                if (touchSearchIdx >= 0)
                {
                    m_TouchInfo[touchSearchIdx].m_bAvailable = true;
                    m_TouchInfo[touchSearchIdx].m_RawPos = newPos;
                    m_TouchInfo[touchSearchIdx].m_TouchPhase = cur_phase;
                    availableCnt |= (1 << touchSearchIdx);
                }

            }

            //------------------
            // タッチ情報がなくなったものを無効にする
            //------------------
            m_AvailableTouchCnt = 0;
            for (int i = 0; i < TOUCH_MAX; i++)
            {
                //見つからなくて無効になっていない
                if (m_TouchInfo[i].m_bAvailable)
                {
                    //見つからなかった
                    if ((availableCnt & (1 << i)) == 0)
                    {
                        m_TouchInfo[i].m_bAvailable = false;
                    }
                    m_AvailableTouchCnt++;
                }
            }
            // Hands whose slot was freed above are unbound here, so IsAvailable(eHandID) turns
            // false in the same frame.
            if (m_HandIdToIdx[(int)eHandID.eLeft] != INVALIDATE_IDX
                && !m_TouchInfo[m_HandIdToIdx[(int)eHandID.eLeft]].m_bAvailable)
            {
                m_HandIdToIdx[(int)eHandID.eLeft] = INVALIDATE_IDX;
                m_HandTouchInfo[(int)eHandID.eLeft].m_bAvailable = false;
            }
            if (m_HandIdToIdx[(int)eHandID.eRight] != INVALIDATE_IDX
                && !m_TouchInfo[m_HandIdToIdx[(int)eHandID.eRight]].m_bAvailable)
            {
                m_HandIdToIdx[(int)eHandID.eRight] = INVALIDATE_IDX;
                m_HandTouchInfo[(int)eHandID.eRight].m_bAvailable = false;
            }
        }

        //---------------------------
        // private function
        //---------------------------

        //タッチ情報を検索する
        private int SearchTouchInfo(int fingerID)
        {
            int idx = 0;
            // Returns the first slot with a matching finger ID, whether or not that slot is
            // currently available.
            foreach(var inf in m_TouchInfo)
            {
                if(inf.m_FingerID == fingerID)
                {
                    return idx;
                }
                idx++;
            }
            return -1;
        }
        //空きのタッチ情報を検索する
        private int GetEmptyTouchInfo()
        {
            int idx = 0;
            // First slot not marked available, or -1 when all three are taken.
            foreach (var inf in m_TouchInfo)
            {
                if (!inf.m_bAvailable)
                {
                    return idx;
                }
                idx++;
            }
            return -1;
        }


        // ダブルタッチ
        private int SearchDoubleTouchInfo(int fingerID)
        {
            int idx = 0;
            foreach (var inf in m_DblTouchInfo)
            {
                if (inf.m_FingerID == fingerID)
                {
                    return idx;
                }
                idx++;
            }
            return -1;
        }
        //空きのタッチ情報を検索する
        private int GetEmptyDoubleTouchInfo()
        {
            int idx = 0;
            foreach (var inf in m_DblTouchInfo)
            {
                if (!inf.IsAvailable())
                {
                    return idx;
                }
                idx++;
            }
            return -1;
        }
        private void UpdateTouchCnt(int idx, Vector2 pos)
        {
            float dis = Vector2.Distance(pos, m_DblTouchInfo[idx].m_StartPos);
            // A release outside the radius leaves the count unchanged.
            if (dis <= THRESHOLD_SAMEDBLTOUCH_PIX)
            {
                m_DblTouchInfo[idx].m_TouchCnt++;
            }
        }

        //他の手のタッチとの区別をとるための判定
        private bool IsThisTouchOnHand(Vector2 position, eHandID hand)
        {
            // The left half includes the exact midpoint; at width 1000, x 500 is left and x 500.1
            // is right.
            float x = (float)Screen.width / 2.0f;
            if (hand == eHandID.eLeft)
            {
                return (position.x <= x);
            }
            return (position.x > x);
        }

        //左手か右手かの情報を作る
        private void MakeHandTouchInfo(eHandID hand ,TOUCH_INFO ti ,Vector2 curPos)
        {
            // Copies the slot's availability flag as it stands at this point in Update.
            m_HandTouchInfo[(int)hand].m_bAvailable = ti.m_bAvailable;

            // Hand deltas are measured from where the hand was taken, not from where the finger
            // first touched.
            m_HandTouchInfo[(int)hand].m_StartPos = curPos;
            m_HandTouchInfo[(int)hand].m_CurrentPos = curPos;
            m_HandTouchInfo[(int)hand].m_OldPos = curPos;
            m_HandTouchInfo[(int)hand].m_DiffFromStart = Vector3.zero;
            m_HandTouchInfo[(int)hand].m_DiffFromPrev = Vector3.zero;

            m_HandTouchInfo[(int)hand].m_RawPos = ti.m_RawPos;
            m_HandTouchInfo[(int)hand].m_TouchPhase = TouchPhase.Began;
            m_HandTouchInfo[(int)hand].m_bTrigger = false;

        }

        //---------------------------
        // 更新
        //---------------------------
        private void UpdateTouchInfo(ref TOUCH_INFO ti, Vector2 curPos, bool bPhaseEnd = false)
        {
            // The old position is the previous filtered position, so m_DiffFromPrev compares
            // against it rather than the previous raw input.
            ti.m_OldPos = ti.m_CurrentPos;

            //開始地点からの距離
            Vector2 newDelta = curPos - ti.m_StartPos;
            float disF = newDelta.magnitude;
            // Example with a threshold of 1.08: moving from (100,100) to (103,104) gives distance
            // 5, so m_DiffFromStart becomes (0.6, 0.8, 5).
            if (disF >= THRESHOLD_SAMETOUCH_PIX)
            {
                ti.m_DiffFromStart.z = disF;
                ti.m_DiffFromStart.x = newDelta.x / disF;
                ti.m_DiffFromStart.y = newDelta.y / disF;
            }
            else
            {
                ti.m_DiffFromStart = Vector3.zero;

                if (bPhaseEnd) { ti.m_bTrigger = true; }   //フリック判定できるように、トリガー式。フリック方向は結局ドラッグ位置から計算できるから。
            }
            //直前からの距離
            newDelta = curPos - ti.m_OldPos;
            float disP = newDelta.magnitude;
            if (disP >= THRESHOLD_SAMETOUCH_PIX)
            {
                ti.m_DiffFromPrev.z = disP;
                ti.m_DiffFromPrev.x = newDelta.x / disP;
                ti.m_DiffFromPrev.y = newDelta.y / disP;
            }
            else
            {
                ti.m_DiffFromPrev = Vector3.zero;
            }

            // Rebuilds the filtered position as start + direction × distance, which equals curPos
            // once past the threshold and stays at the start point below it; z is dropped when the
            // Vector3 is assigned to the Vector2.
            ti.m_CurrentPos = ti.m_DiffFromStart;
            ti.m_CurrentPos = ti.m_CurrentPos * ti.m_DiffFromStart.z + ti.m_StartPos;
            ti.m_RawPos = curPos;

        }

        //--------------
        // チェック系メソッド
        //--------------
        public bool IsAvailable(int idx)
        {
            // No bounds check; idx must be from 0 to TOUCH_MAX - 1.
            return m_TouchInfo[idx].m_bAvailable;
        }
        public bool IsAvailable(eHandID tid)
        {
            return (m_HandIdToIdx[(int)tid] != INVALIDATE_IDX);
        }
        /// <summary>
        /// Returns a copy of the struct, so changes made by the caller do not reach the stored
        /// state.
        /// </summary>
        public TOUCH_INFO GetInfo(eHandID tid)
        {
            return m_HandTouchInfo[(int)tid];
        }
        public TOUCH_INFO GetInfo(int idx)
        {
            return m_TouchInfo[idx];
        }
        public int GetAvailableTouchCnt()
        {
            return m_AvailableTouchCnt;
        }


        //==========================
        // ジェスチャーの判定
        //==========================



        //-------------------
        // シングルタッチした
        //-----------------------
        public bool DetectTriggerOfSingleTouch(out Vector2 pos, int idx = 0)
        {
            // True only on the frame the touch ended, when it stayed closer than the threshold to
            // its start and ended inside the screen; e.g. start (100,100), end (100.5,100.5) at
            // threshold 1.08 gives about 0.71 and reports a tap at the end position.
            if (IsAvailable(idx))
            {
                var inf = GetInfo(idx);

                //終了時でかつで移動してないなら
                if (inf.m_TouchPhase == TouchPhase.Ended)
                {
                    var spd = inf.m_RawPos - inf.m_StartPos;
                    float dis = spd.magnitude;
                    // The movement is compared against the pixel threshold directly.
                    if (dis < THRESHOLD_SAMETOUCH_PIX)
                    {
                        pos = inf.m_RawPos;
                        if (pos.x >= 0.0f && pos.x <= Screen.width
                            &&
                            pos.y >= 0.0f && pos.y <= Screen.height
                            )
                        {
                            return true;
                        }
                    }
                }
            }
            pos = Vector2.zero;
            return false;
        }


        //------------
        // ダブルタッチ系
        //-------------------
        public bool IsTriggerOfDoubleTouch(int idx)
        {
            // A trigger is visible from the Update that counts the second release until the expiry
            // pass at the start of the next Update.
            return (m_DblTouchInfo[idx].IsAvailable() && m_DblTouchInfo[idx].IsTrigger());
        }
        public bool DectectTriggerOfDoubleTouch(out Vector2 pos, int idx)
        {
            if ( IsTriggerOfDoubleTouch(idx))
            {
                // Reports where the double-tap entry started, not where it was released.
                pos = m_DblTouchInfo[idx].m_StartPos;
                return true;
            }
            pos = Vector2.zero;
            return false;
        }

        //---------------
        // フリック系
        //---------------
        public bool GetFlick(out Vector3 dir, out Vector3 start, out Vector3 end, int idx)
        {
            if (IsAvailable(idx))
            {
                var inf = GetInfo(idx);
                // Uses filtered positions, so motion that has not yet left the same-touch radius
                // around the start gives a zero delta and never registers as a flick.
                Vector2 delta = inf.m_CurrentPos - inf.m_OldPos;
                float len = delta.magnitude;
                if (len >= THRESHOLD_FLICK)
                {
                    // x and y hold the raw delta, not a unit vector; z holds its length.
                    dir.x = delta.x;
                    dir.y = delta.y;
                    dir.z = len;
                    start = inf.m_OldPos;
                    end = inf.m_CurrentPos;
                    return true;
                }
            }
            start = Vector3.zero;
            end = Vector3.zero;
            dir = Vector3.zero;
            return false;
        }
        /// <summary>
        /// Overload that discards the start and end positions.
        /// </summary>
        public bool GetFlick(out Vector3 dir, int idx)
        {
            Vector3 temp1, temp2;
            return GetFlick(out dir, out temp1, out temp2, idx);
        }
    }
}
