/*
 * Drives an orthographic town camera from touch input: one-finger drag to scroll, pinch to zoom, a
 * decaying glide after release, and scripted moves and zooms. Each frame, Update first advances
 * the queued animation keys in TownCameraKeyPakage. Only when none remain does it read the pinch
 * state and run the drag state machine, so input is ignored while an animation plays. Position is
 * kept inside m_MoveRange, a rectangle derived from the ortho size, the aspect and the m_RangeW by
 * m_RangeH world extent. A TownCameraBackUpKey component on the GameSystem object can save and
 * later restore the position and size.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// Base for a queued camera animation step. PartsUpdate returns true while the step is running
	/// and false once it has finished, at which point TownCameraKeyPakage drops it. m_UID is the
	/// value GetAction searches for.
	/// </summary>
	public class ITownCameraKey
	{
		public	eTownCameraAction	m_Type = 0;
		public	int m_UID = 0;
		public	bool m_Active = false;
		public	TownCamera m_Camera;

		//状態遷移処理
		public virtual bool PartsUpdate()
		{
			return false;
		}
	}

	public class TownCamera : MonoBehaviour
    {
		/// <summary>
		/// The state is None until a single touch begins off the UI, then Ready until the finger
		/// travels past the threshold, then Dragging while that touch keeps moving or resting. Any
		/// other input returns the state to None.
		/// </summary>
		private enum eDragState
		{
			None = -1,
			Ready = 0,
			Dragging,
		}

        //******************************************************************************
        // インスペクタ表示
        //******************************************************************************

        [SerializeField]    // ドラッグの閾値（割合）
        float m_ThresholdMoveRatio = 0.005f;

        //******************************************************************************
        // メンバ変数
        //******************************************************************************
        bool m_IsControllable = true;                                       // 操作可能フラグ

        [SerializeField]    // 最小ズーム
        float m_SizeMin	= 3.0f;
        [SerializeField]    // 最大ズーム
        float m_SizeMax	= 5.5f;

        [SerializeField]
        Camera m_Camera;

        [SerializeField]
        Transform m_Transform;

        TownPinchEvent m_PinchEventListener;                                // ピンチイベントリスナー
        TownPinchState m_PinchState;

		/// <summary>
		/// Drag threshold in pixels, fixed in Awake from the shorter screen side.
		/// </summary>
		float m_ThresholdMovePixel;

        /// <summary>
        /// Ortho size captured when a pinch starts, so each pinch frame scales from that size
        /// instead of compounding.
        /// </summary>
        float m_SizeOnStartPinch = 1f;
        [SerializeField]
        float m_Inertia = 0.04f;                                            // 慣性値

        /// <summary>
        /// Per-frame drag delta in world units. After release it keeps decaying by m_Inertia to
        /// produce the glide.
        /// </summary>
        Vector2 m_vMove = Vector2.zero;                                     // カメラ移動量

        eDragState m_DragState = eDragState.None;                           // ドラッグ状態
                                                                            // カメラアニメ登録情報
		private TownCameraKeyPakage m_Anime;							// カメラアニメクラス
		/// <summary>
		/// World extent the view must stay inside, centred on the origin; CalcMoveRange turns it
		/// into m_MoveRange.
		/// </summary>
		[SerializeField]
		public	float	m_RangeW = 19.2f;
		[SerializeField]
		public	float	m_RangeH = 14.4f;

		/// <summary>
		/// True while a pinch is in progress; it blocks dragging and zeroes m_vMove.
		/// </summary>
		private	bool			m_IsPinching = false;

		/// <summary>
		/// Allowed local x and y for the camera. It is an all-zero Rect until BuildMoveRange or
		/// SetZoom fills it, and until then clamping holds the camera at x = 0, y = 0.
		/// </summary>
		private Rect		m_MoveRange;

        void Awake()
		{
			m_PinchEventListener = new TownPinchEvent();
			m_PinchState = new TownPinchState();
			m_Anime = new TownCameraKeyPakage();

            // For example, a 1334 by 750 screen gives 750 × 0.005 = 3.75 pixels.
            m_ThresholdMovePixel = (Screen.width > Screen.height ? Screen.height : Screen.width) * m_ThresholdMoveRatio;
        }

		void Update()
		{
			// PakageUpdate returns true while any key is still running. In that case input,
			// inertia and range clamping are all skipped for the frame.
			if( !m_Anime.PakageUpdate() )
			{
				m_PinchEventListener.UpdatePinch( m_PinchState );
				if( m_PinchState.m_Event )
				{
					OnPinch( m_PinchState );
				}
				UpdateMove();
			}
		}

		// カメラの操作可能状態の設定
		public	void	SetIsControllable( bool flg )
		{
			m_IsControllable = flg;
			// Clearing both flags stops a half-finished drag or pinch from resuming when control
			// returns; setting IsDragging to false puts the state back to None.
			if( !m_IsControllable )
			{
				// 操作不能になったらたまたま操作中だった情報をキャンセルしておく
				IsDragging	= false;
				m_IsPinching			= false;
			}
		}

        /// <summary>
        /// Saves the world position and ortho size into a TownCameraBackUpKey on the GameSystem
        /// object. The component is added if missing, and any earlier save is overwritten.
        /// </summary>
        public void PushPopBackUpData()
        {
			TownCameraBackUpKey	backup = GameSystem.Inst.GetComponent<TownCameraBackUpKey>();
            if (backup == null)
            {
				backup = GameSystem.Inst.gameObject.AddComponent<TownCameraBackUpKey>();
            }
            backup.m_BackPos = transform.position;
            backup.m_OrthoSize = m_Camera.orthographicSize;
        }

        /// <summary>
        /// With fnooverwrite false, the saved size and position are restored. In both cases the
        /// component is removed at once, so a second call finds nothing and does nothing.
        /// </summary>
        public void PopBackUpData(bool fnooverwrite)
        {
			TownCameraBackUpKey backup = GameSystem.Inst.GetComponent<TownCameraBackUpKey>();
            if (backup != null)
            {
                if (!fnooverwrite)
                {
                    m_Camera.orthographicSize = backup.m_OrthoSize;
                    transform.position = backup.m_BackPos;
                }
                DestroyImmediate(backup);
            }
        }



        //------------------------------------------------------------------
        // カメラのズームの取得、設定
        //------------------------------------------------------------------
        public float GetSizeMax()
        {
            return m_SizeMax;
        }

        public float GetSizePer()
        {
            // Returns the zoom as a fraction of the min–max range. For example, size 4.25 gives
            // (4.25 − 3) / 2.5 = 0.5. A forced size outside the range gives a value below 0 or
            // above 1.
            return (m_Camera.orthographicSize - m_SizeMin) / (m_SizeMax - m_SizeMin);
        }

        /// <summary>
        /// NaN and infinite sizes are ignored. With force true, the default, clamping to
        /// m_SizeMin..m_SizeMax is skipped. The move range is then recomputed for the new size, and
        /// the position is pulled back inside it on each axis.
        /// </summary>
        public void SetZoom(float size, bool force = true)
        {
            if (float.IsInfinity(size) || float.IsNaN(size))
            {
                return;
            }
            float zoom;
            if (!force)
            {
                zoom = Mathf.Clamp(size, m_SizeMin, m_SizeMax);
            }
            else
            { zoom = size; }
            //スクロール範囲算出

			m_MoveRange = CalcMoveRange( zoom );

            m_Camera.orthographicSize = zoom;
			// 移動可能な範囲を逸脱している場合は戻す
			if( m_Transform.localPosition.x > m_MoveRange.xMax )
			{// 左右に逸脱
				m_Transform.localPosition = new Vector3( m_MoveRange.xMax, m_Transform.localPosition.y, m_Transform.localPosition.z );
			}
			else if( m_Transform.localPosition.x < m_MoveRange.xMin )
			{
				m_Transform.localPosition = new Vector3( m_MoveRange.xMin, m_Transform.localPosition.y, m_Transform.localPosition.z );
			}
			if( m_Transform.localPosition.y > m_MoveRange.yMax )
			{// 上下に逸脱
				m_Transform.localPosition = new Vector3( m_Transform.localPosition.x, m_MoveRange.yMax, m_Transform.localPosition.z );
			}
			else if( m_Transform.localPosition.y < m_MoveRange.yMin )
			{
				m_Transform.localPosition = new Vector3( m_Transform.localPosition.x, m_MoveRange.yMin, m_Transform.localPosition.z );			}
        }


        //------------------------------------------------------------------
        // ピンチイベント制御
        //------------------------------------------------------------------
        void OnPinch(TownPinchState listener)
        {
            // Pinches are dropped while the camera is not controllable or when either of the first
            // two touches lies over UI.
            if (!m_IsControllable)
            {
                return;
            }

            // ＵＩにかかっていたら指を無視する
            if (UIUtility.CheckPointOverUI(InputTouch.Inst.GetInfo(0).m_CurrentPos) ||
               UIUtility.CheckPointOverUI(InputTouch.Inst.GetInfo(1).m_CurrentPos))
            {
                return;
            }
            // The first pinch frame records the current size; later frames divide that size by
            // PinchRatio and clamp the result. For example, start size 4 and ratio 2 give 2, which
            // is clamped to 3.
            if (listener.IsPinching)
            {
                if (!m_IsPinching)
                {
                    m_IsPinching = true;
                    m_SizeOnStartPinch = m_Camera.orthographicSize;
                }
                SetZoom(m_SizeOnStartPinch / listener.PinchRatio, false);// SetZoomで自動ですでに算出されている
            }
            else
            {
                m_IsPinching = false;
            }
        }


		//------------------------------------------------------------------
        #region カメラ移動キーの設定・取得

        // 位置
		public void SetPositionKey( Vector2 fmovepos, float ftime )
		{
			// 位置
			if( ftime == 0 )
			{
				// With zero time, x and y are set at once and z is kept; the next UpdateMove
				// clamps the new position into range.
				Vector3	localpos = m_Transform.localPosition;
				localpos.x = fmovepos.x;
				localpos.y = fmovepos.y;
				m_Transform.localPosition = localpos;
			}
			else
			{
				TownCameraMove tempaction;
				Vector3	localpos = m_Transform.localPosition;
				localpos.x = fmovepos.x;
				localpos.y = fmovepos.y;
				// Otherwise a linear TownCameraMove from the current local position is queued with
				// UID 0. The queue holds at most eight keys.
				tempaction = new TownCameraMove( this, m_Transform.localPosition, localpos, ftime );
				m_Anime.EntryAction( tempaction, 0 );
			}
		}

        //ズームの告知
		public void SetSizeKey( float fsize, float ftime, bool force = false )
		{
			// With zero time this zooms at once but, unlike SetZoom's default, it clamps unless
			// force is passed. Otherwise a TownCameraSize key animates from the current size.
			if( ftime == 0 )
			{
				SetZoom(fsize, force);
			}
			else
			{
				TownCameraSize sizeaction = new TownCameraSize( this, m_Camera.orthographicSize, fsize, ftime );
				m_Anime.EntryAction( sizeaction, 0 );
			}
		}





		#endregion
		//------------------------------------------------------------------

		// カメラドラッグの終止許可フラグ

		public bool IsDragging
		{
			get { return m_DragState == eDragState.Dragging; }
			// Setting false goes straight to None, so it also cancels a Ready state.
			set
			{
				if (value)
				{
					m_DragState = eDragState.Dragging;
				}
				else
				{
					m_DragState = eDragState.None;
				}
			}
		}

        // カメラドラッグスクロール
        public void SetCameraMoveVec(Vector2 move)
        {
            // The vector feeds the glide in UpdateMove, which applies and decays it every frame
            // while no drag or pinch is running.
            m_vMove = move;
        }

		public Camera GetCamera()
		{
			return m_Camera;
		}
		/// <summary>
		/// Refreshes the move range for the current size. Outside SetZoom, this is the only way the
		/// range gets updated.
		/// </summary>
		public	void	BuildMoveRange()
		{
			UpdateMoveRange();
		}
		private void UpdateMoveRange( )
		{
			m_MoveRange = CalcMoveRange( m_Camera.orthographicSize );
		}
		private Rect CalcMoveRange( float orthographicSize )
		{
			// Half the view height is the ortho size, and half the width is that times the aspect.
			// The range is the world extent minus the view, floored at 0 and centred. For example,
			// size 5 and aspect 16/9 give a 17.78 by 10 view, so x stays within ±0.71 and y within
			// ±2.2.
			float calcw = orthographicSize * m_Camera.aspect;
			float calch = orthographicSize;
			// 画面の左右上下にロングパスが出てはいけない
			float vieww = calcw + calcw;
			float viewh = calch + calch;
			float xmax = m_RangeW - vieww;
			// When the view is wider than the extent, the range collapses to 0 and the camera is
			// held at the centre on that axis.
			if( xmax < 0 )
				xmax = 0;
			float ymax = m_RangeH - viewh;
			if( ymax < 0 )
				ymax = 0;
			return new Rect( -xmax / 2.0f, -ymax / 2.0f, xmax, ymax );
		}
		private void UpdateMove()
		{

			// The state machine runs only while the camera is controllable; the glide and clamping
			// below run regardless.
			if( m_IsControllable )
			{
				int availablecnt = InputTouch.Inst.GetAvailableTouchCnt();
				// スクロールマンにドラッグアイテムを持たせない場合は、こちらでドラッグ処理するしかない
				switch (m_DragState)
				{
					case eDragState.None:
						// Only a single touch that has just begun off the UI arms a drag.
						if (availablecnt == 1 && !m_IsPinching)
						{// ピンチ中ではない  移動判定開始
							InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
							if (info.m_bAvailable)
							{
								if (info.m_TouchPhase == TouchPhase.Began)
								{
									if (!UIUtility.CheckPointOverUI(info.m_StartPos))
									{// UIがタッチされていない
										m_DragState = eDragState.Ready;
									}
								}
							}
						}
						break;
					case eDragState.Ready:
						bool errcm = true;
						if (availablecnt == 1 && !m_IsPinching)
						{
							InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
							if (info.m_bAvailable)
							{
								if (info.m_TouchPhase == TouchPhase.Moved || info.m_TouchPhase == TouchPhase.Stationary)
								{
									// Dragging starts only once m_DiffFromStart.z reaches the
									// pixel threshold. Any other phase, a second touch or a pinch
									// drops the state back to None.
									errcm = false;
									// 閾値(z)を超えたらドラッグ判定にする
									if (info.m_DiffFromStart.z >= m_ThresholdMovePixel)
									{
										m_DragState = eDragState.Dragging;
									}
								}
							}
						}
						if (errcm)
						{
							m_DragState = eDragState.None;// 一応一つ上の状態に戻しておくか
						}
						break;

					case eDragState.Dragging:
						bool errcm1 = true;
						if (availablecnt == 1 && !m_IsPinching)
						{
							InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);
							if (info.m_bAvailable)
							{
								if (info.m_TouchPhase == TouchPhase.Moved || info.m_TouchPhase == TouchPhase.Stationary)
								{
									errcm1 = false;
									// The frame delta is scaled by its own z value, then converted
									// from pixels to world units. The factors are 2 × size /
									// Screen.width × aspect for x and 2 × size / Screen.height for
									// y; size 5 on a 750-pixel-high screen gives 10 / 750 ≈ 0.0133
									// per pixel. The camera then moves opposite the delta.
									m_vMove = info.m_DiffFromPrev * info.m_DiffFromPrev.z;
									m_vMove.x *= m_Camera.orthographicSize * 2 / Screen.width * m_Camera.aspect;
									m_vMove.y *= m_Camera.orthographicSize * 2 / Screen.height;
									// 移動
									m_Transform.localPosition += new Vector3(-m_vMove.x, -m_vMove.y, 0);
								}
							}
						}
						if (errcm1)
						{
							m_DragState = eDragState.None;// 一応一つ上の状態に戻しておくか
						}

						break;

				}
			}

			// ドラッグ停止中ちょっと移動z
			if (!IsDragging && !m_IsPinching)
			{
				// On each frame without a drag or pinch, the last delta shrinks by m_Inertia
				// before it is applied. At 0.04 it halves after about 17 frames (0.96^17 ≈ 0.5),
				// so the glide length depends on frame rate.
				m_vMove *= 1.0f - m_Inertia;
				if (m_vMove.sqrMagnitude > 0)
				{
					m_Transform.localPosition += new Vector3(-m_vMove.x, -m_vMove.y, 0);
				}
			}
	
			if( m_IsPinching )
			{
				// ピンチ中は移動キャンセルz
				m_vMove = Vector2.zero;
			}


			// 移動可能な範囲を逸脱している場合は戻す
			if( m_Transform.localPosition.x > m_MoveRange.xMax )
			{// 左右に逸脱
				// Clamping runs after every kind of movement, so drags, glides and direct position
				// sets all end inside m_MoveRange.
				m_Transform.localPosition = new Vector3( m_MoveRange.xMax, m_Transform.localPosition.y, m_Transform.localPosition.z );
			}
			else if( m_Transform.localPosition.x < m_MoveRange.xMin )
			{
				m_Transform.localPosition = new Vector3( m_MoveRange.xMin, m_Transform.localPosition.y, m_Transform.localPosition.z );
			}
			if( m_Transform.localPosition.y > m_MoveRange.yMax )
			{// 上下に逸脱
				m_Transform.localPosition = new Vector3( m_Transform.localPosition.x, m_MoveRange.yMax, m_Transform.localPosition.z );
			}
			else if( m_Transform.localPosition.y < m_MoveRange.yMin )
			{
				m_Transform.localPosition = new Vector3( m_Transform.localPosition.x, m_MoveRange.yMin, m_Transform.localPosition.z );
			}
		}
	}


	/// <summary>
	/// Carrier component for PushPopBackUpData and PopBackUpData. Its presence on the GameSystem
	/// object marks that a save exists.
	/// </summary>
	public class TownCameraBackUpKey : MonoBehaviour
	{
		public	float	m_OrthoSize;
		public	Vector3	m_BackPos;
	}


	/// <summary>
	/// Fixed eight-slot queue of camera keys, all stepped together each frame. m_Num counts the
	/// filled slots from the front.
	/// </summary>
	public class TownCameraKeyPakage
	{
		public	int	m_Num;
		public	ITownCameraKey[]	m_Table;
		public	TownCameraKeyPakage()
		{
			m_Table = new ITownCameraKey[8];
		}

		public void EntryAction( ITownCameraKey paction, int fuid )
		{
			// When all eight slots are full, the action is not stored and no error is raised.
			if( m_Num < 8 )
			{
				m_Table[m_Num] = paction;
				paction.m_UID = fuid;
				++m_Num;
			}
			else
			{ //エラー処理
                paction = null;
            }
		}

		/// <summary>
		/// Returns the first key with that UID, or null when none matches.
		/// </summary>
		public	ITownCameraKey	GetAction( int fuid )
		{
			ITownCameraKey	tresult;
			tresult = null;
			for( int i = 0; i < m_Num; i++ )
			{
				if( m_Table[i].m_UID == fuid )
				{
					tresult = m_Table[i];
					break;
				}
			}
			return tresult;
		}

		public	bool PakageUpdate()
		{
			int i,j;
			int	serchnum = 0;
			// Every key is stepped once and finished ones are nulled. The loop below then shifts
			// later entries down to close the gaps in order, so [A, B, C] with B finished becomes
			// [A, C] with m_Num 2.
			for( i = 0; i < m_Num; i++ )
			{
				if( !m_Table[i].PartsUpdate() )
				{
					m_Table[i] = null;
					++serchnum;
				}
			}
			if(serchnum != 0)
			{
				i = 0;
				// i advances only past non-null slots, so consecutive finished keys are each
				// removed before the loop moves on.
				while( i < m_Num )
				{
					if(m_Table[i]!=null)
					{
						++i;
					}
					else if(m_Table[i] == null)
					{
						for( j = i + 1; j < m_Num; j++)
						{
							m_Table[j-1] = m_Table[j];
						}
						--m_Num;
						m_Table[m_Num] = null;
					}
				}
			}
			return m_Num != 0;
		}

		/// <summary>
		/// Clears the slots and drops the table, leaving the package unusable afterwards.
		/// </summary>
		public void Relase()
		{
			for(int i = 0;i<8;++i)
			{
				m_Table[i] = null;
			}
			m_Table = null;
		}
	}

	/// <summary>
	/// Moves the TownCamera's own transform in local space from a start point to a target over a
	/// set time. The path is either a straight line or a cubic Bézier through two control points.
	/// </summary>
	public class TownCameraMove : ITownCameraKey
	{
		private enum ePathType
		{
			Linear = 0,// 線形移動
			Bez,
		}

		public TownCameraMove( TownCamera ptarget, Vector3 fbasepos, Vector3 ftargetpos, float ftime )
		{
			m_LineType = ePathType.Linear;
			m_Time = 0;

			m_MaxTime = ftime;
			m_BasePos = fbasepos;
			m_TargetPos = ftargetpos;

			m_Camera = ptarget;
			m_Active = true;
		}

		public TownCameraMove( TownCamera ptarget, Vector3 fbasepos, Vector3 fpoint1, Vector3 fpoint2, Vector3 ftargetpos, float ftime )
		{
			m_LineType = ePathType.Bez;
			m_Time = 0;

			m_MaxTime = ftime;
			m_BasePos = fbasepos;
			m_TargetPos = ftargetpos;

			m_Point1 = fpoint1;
			m_Point2 = fpoint2;

			m_Camera = ptarget;
			m_Active = true;
		}

		public override bool PartsUpdate()
		{
			// Time accumulates from deltaTime. Once it reaches m_MaxTime, the target is set
			// exactly and the key reports that it has finished, so a zero duration finishes on its
			// first step.
			m_Time += Time.deltaTime;
			if( m_Time >= m_MaxTime )
			{
				// 時間を超えたので強制終了
				m_Camera.transform.localPosition = m_TargetPos;
				m_Active = false;
			}
			else
			{
				float lastcoef,lastcoef2;
				float revcoef,revcoef2,revcoef3;

				// t is the elapsed fraction of the duration, in the range 0 to 1.
				lastcoef = m_Time / m_MaxTime;
				switch( m_LineType )
				{
					default:
					case ePathType.Linear:
						m_Camera.transform.localPosition =
						( ( m_TargetPos - m_BasePos ) * lastcoef ) + m_BasePos;
						break;
					case ePathType.Bez:
						// t = 時間
						// （1-t）*((1-t）*1+t*a）+t*（（1-t）*a+t*b）
						// （1-t）*（1-t）+（（1-t）*a）+（t*（1-t）*a）+（t*t * b）
						// （1-t）*（1-t）   +（t*t * b）[このbは点1]	＞	この値に点1をかける
						// （1-t）*t   +（t*t * b）			＞この値に点2を掛ける
						// （1-t）　   +t * b				＞値に点3をかける(完成済み　1で帰ってくる)

						//ベジェ曲線の場合、α、c、dは
						//　　α＝（1－t）（1－t）（1－t）
						//　　c＝（1－t）（1－t）ｔ＊３			＞　３項分
						//　　d＝（1－t）ｔｔ＊３				＞　ｔの項倍	二次式
						//　　e＝ｔｔｔ							＞　ｔの項倍		三次式
						//合計　α＋ｃ＋ｄ＋ｅ　＝　１　＞この値を答えに向ける
						//　　x＝α＊xa＋ｃ＊xc＋ｄ＊xd＋ｅ＊xe
						//　　y＝α＊ya＋ｃ＊yc＋ｄ＊yd＋ｅ＊ye　の法則で点を算出する。
						revcoef = 1.0f - lastcoef;
						// The temporaries end up as the cubic weights: revcoef is (1−t)³, revcoef2
						// is 3(1−t)²t, lastcoef2 is 3t²(1−t) and revcoef3 is t³. At t = 0.5 these
						// are 0.125, 0.375, 0.375 and 0.125, summing to 1.
						revcoef2 = revcoef * revcoef;
						lastcoef2 = lastcoef * lastcoef;
						revcoef = revcoef * revcoef2;
						revcoef3 = lastcoef * lastcoef2;
						revcoef2 = revcoef2 * lastcoef * 3;
						lastcoef2 = lastcoef2 * (1.0f - lastcoef) * 3;
						m_Camera.transform.localPosition =
						( m_BasePos * revcoef ) + ( m_Point1 * revcoef2 ) + ( m_Point2 * lastcoef2 ) + ( m_TargetPos * revcoef3 );
						break;
				}
			}
			return m_Active;
		}

		private Vector3 m_BasePos;
		private Vector3 m_TargetPos;
		private Vector3 m_Point1;
		private Vector3 m_Point2;
		private float m_Time;
		private float m_MaxTime;
		private ePathType m_LineType;
	}
}
