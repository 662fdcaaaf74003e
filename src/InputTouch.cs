/*
 * Tracks up to three touches from Unity's Input in fixed slots keyed by finger ID, and from them
 * derives snapped positions, taps, double taps, flicks and a left/right hand assignment by screen
 * half. Create builds the single instance, and Update must run each frame before any query,
 * because every getter reads the state the last Update left. Distance thresholds are set once at
 * construction as fractions of the shorter screen side, or of the width for hand switching. Slots,
 * double-touch windows and hand records are parallel arrays that Update keeps consistent through
 * slot indices.
 */
using UnityEngine;

public sealed class InputTouch
{
	private static InputTouch m_Instance = null;

	public const int TOUCH_MAX = 3;			// UnityEngine.Input.touchesは最大3つまでなので
	/// <summary>
	/// Marks a search that found no slot, an empty double-touch window and, in m_HandIdToIdx, a
	/// hand with no touch.
	/// </summary>
	private const int INVALIDATE_IDX = -1;
	private const float THRESHOLD_SAMETOUCH_RATIO = 0.03f;		// タッチ開始位置とタッチ現在位置を比べて、「動いている」と判定するしきい値
	private const float THRESHOLD_SAMEDBLTOUCH_RATIO = 0.1f;	// ダブルタッチ開始位置からタッチ位置までの距離がこの値以下なら、同じ場所をタッチしているとする
	private const float THRESHOLD_FLICK_RATIO = 0.05f;			// タッチ位置の移動量(フレーム毎)がこの値以上ならフリックとする
	public const float THRESHOLD_DBLTOUCH_FRAME = 15f;	// ダブルタッチ判定を行うために、前回のタッチ(指が画面から離れた瞬間)からこのフレームよりも短い時間で、同じ位置をタッチしていなければならない
	/// <summary>
	/// Fraction of screen width a hand's touch must travel horizontally from the hand's start
	/// before it may pass to the other hand; on a 1280-wide screen that is 320 px.
	/// </summary>
	private const float THRESHOLD_SWITCH_HAND_COEFF = 0.25f;

	/// <summary>
	/// Filled in the constructor. On a 1080x1920 screen the shorter side is 1080, giving 32.4 px
	/// for same-touch, 108 px for double-touch and 54 px for flick.
	/// </summary>
	public float THRESHOLD_SAMETOUCH_PIX;
	public float THRESHOLD_SAMEDBLTOUCH_PIX;
	private float THRESHOLD_SWITCH_HAND;
	public float THRESHOLD_FLICK;

	/// <summary>
	/// m_DiffFromStart keeps the unit direction in x,y and the distance in z, or is zero while the
	/// touch is under the same-touch threshold.
	/// </summary>
	public struct TOUCH_INFO
	{
		public Vector2 m_StartPos;		// タッチ開始位置管理用
		public Vector2 m_CurrentPos;	// 補正後のタッチ位置
		public Vector2 m_OldPos;
		public Vector3 m_DiffFromStart;		// ttpaは相対座標を(0,0)を原点として表わしたもの =0:動いていない, !=0:動いている
		public int m_FingerID;			// 識別用ID
		public bool m_bAvailable;		// true:入力情報が有効, false:入力情報が無効(スロットが空いているか、タッチが無くなった)
		public bool m_bTrigger;
		public Vector2 m_RawPos;
		public TouchPhase m_TouchPhase;
	}

	/// <summary>
	/// A slot's index doubles as its bit in Update's availableFlags, which is why there are at most
	/// three slots.
	/// </summary>
	private TOUCH_INFO[] m_TouchInfo = new TOUCH_INFO[TOUCH_MAX];
	private int m_AvailableTouchCnt;

	/// <summary>
	/// One double-tap window. Each Began opens one, m_Time ages it by frame delta, and each nearby
	/// Ended adds to m_TouchCnt.
	/// </summary>
	private struct DOUBLE_TOUCH_INFO
	{
		public Vector2 m_StartPos;
		public int m_FingerID;
		public float m_Time;
		public int m_TouchCnt;
		/// <summary>
		/// Only the finger ID is reset, and Start overwrites the other fields when the window is
		/// reused.
		/// </summary>
		public void Clear()
		{
			m_FingerID = INVALIDATE_IDX;
		}
		public void Start( int fingerID, Vector2 startPos )
		{
			m_StartPos = startPos;
			m_FingerID = fingerID;
			m_Time = 0;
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
	/// If all windows are open, a Began opens none and that press cannot start a double tap.
	/// </summary>
	private DOUBLE_TOUCH_INFO[] m_DblTouchInfo = new DOUBLE_TOUCH_INFO[TOUCH_MAX];

	//-----------------Hand---
	public enum eHandID
	{
		eRight,
		eLeft,
		eMax,
	}
	private TOUCH_INFO[] m_HandTouchInfo = new TOUCH_INFO[(int)eHandID.eMax];
	/// <summary>
	/// Slot index owned by each hand, or -1 when the hand has none.
	/// </summary>
	private int[] m_HandIdToIdx = new int[(int)eHandID.eMax];
	//------------------------------
	private InputTouch()
	{
		THRESHOLD_SAMETOUCH_PIX = (Screen.width > Screen.height ? Screen.height : Screen.width ) * THRESHOLD_SAMETOUCH_RATIO;
		THRESHOLD_SAMEDBLTOUCH_PIX = (Screen.width > Screen.height ? Screen.height : Screen.width ) * THRESHOLD_SAMEDBLTOUCH_RATIO;
		THRESHOLD_FLICK = (Screen.width > Screen.height ? Screen.height : Screen.width ) * THRESHOLD_FLICK_RATIO;
		THRESHOLD_SWITCH_HAND = Screen.width * THRESHOLD_SWITCH_HAND_COEFF;
	}

	/// <summary>
	/// Calling this again keeps the existing instance and only clears slot availability, so
	/// thresholds stay at the first screen size.
	/// </summary>
	public static void Create()
	{
		if ( m_Instance == null )
		{
			m_Instance = new InputTouch();
		}
		m_Instance.Init();
	}

	public static InputTouch Instance
	{
		get
		{
			return m_Instance;
		}
	}

	/// <summary>
	/// Clears only slot availability; double-touch windows and hand mappings are left as they are.
	/// </summary>
	public void Init()
	{
		for ( int i=0; i<TOUCH_MAX; ++i )
		{
			m_TouchInfo[i].m_bAvailable = false;
		}
	}

	/// <summary>
	/// Matches on finger ID alone, not m_bAvailable, so a released slot that still holds the ID can
	/// match.
	/// </summary>
	int SearchTouchInfo( int fingerID )
	{
		int idx = 0;
		foreach ( TOUCH_INFO info in m_TouchInfo )
		{
			if ( info.m_FingerID == fingerID )
			{
				return idx;
			}
			++idx;
		}
		return INVALIDATE_IDX;
	}

	int GetEmptyTouchInfo()
	{
		int idx = 0;
		foreach ( TOUCH_INFO info in m_TouchInfo )
		{
			if ( info.m_bAvailable == false )
			{
				return idx;
			}
			++idx;
		}
		return INVALIDATE_IDX;
	}

	int SearchDoubleTouchInfo( int fingerID )
	{
		int idx = 0;
		foreach ( DOUBLE_TOUCH_INFO info in m_DblTouchInfo )
		{
			if ( info.m_FingerID == fingerID )
			{
				return idx;
			}
			++idx;
		}
		return INVALIDATE_IDX;
	}

	int GetEmptyDoubleTouchInfo()
	{
		int idx = 0;
		foreach ( DOUBLE_TOUCH_INFO info in m_DblTouchInfo )
		{
			if ( info.IsAvailable() == false )
			{
				return idx;
			}
			++idx;
		}
		return INVALIDATE_IDX;
	}

	void UpdateTouchCnt( int idx, Vector2 pos )
	{
		float distance = MathFunc.Distance( ref pos, ref m_DblTouchInfo[idx].m_StartPos );
		if ( distance <= THRESHOLD_SAMEDBLTOUCH_PIX )
		{
			m_DblTouchInfo[idx].m_TouchCnt++;
		}
	}

	/// positionがhandのエリアにあるかどうか
	private bool IsThisTouchOnHand( Vector2 position, eHandID hand )
	{
		// A touch exactly on the middle column counts as left; with width 1080, x=540 is left.
		float screenMiddle = Screen.width/2f;
		if ( hand == eHandID.eLeft)
			return position.x <= screenMiddle;
		else
			return position.x > screenMiddle;
	}

	/// <summary>
	/// Restarts the hand record at curPos, so a hand's movement is measured from the moment it was
	/// assigned, not from the slot's start.
	/// </summary>
	private void MakeHandTouchInfo( eHandID hand, TOUCH_INFO ti, Vector2 curPos )
	{
		m_HandTouchInfo[(int)hand].m_bAvailable		= ti	.m_bAvailable;
		m_HandTouchInfo[(int)hand].m_StartPos			= curPos;
		m_HandTouchInfo[(int)hand].m_CurrentPos		= curPos;
		m_HandTouchInfo[(int)hand].m_OldPos				= curPos;
		m_HandTouchInfo[(int)hand].m_DiffFromStart = Vector2.zero;
		m_HandTouchInfo[(int)hand].m_RawPos				= ti	.m_RawPos;
		m_HandTouchInfo[(int)hand].m_TouchPhase		= TouchPhase.Began;
		m_HandTouchInfo[(int)hand].m_bTrigger			= false;
	}

	/// <summary>
	/// Below the threshold, m_CurrentPos stays snapped to m_StartPos. Start (100,100), threshold
	/// 32.4: cur (110,100) gives distance 10 and current (100,100); cur (150,100) gives dir (1,0),
	/// z 50 and current (150,100).
	/// </summary>
	private void UpdateTouchInfo( ref TOUCH_INFO ti, Vector2 curPos, bool bPhaseEnd )
	{
		Vector2 diffVec = curPos - ti.m_StartPos;
		float magnitude = MathFunc.Magnitude( ref diffVec );
		if ( magnitude >= THRESHOLD_SAMETOUCH_PIX )
		{
			ti.m_DiffFromStart.z = magnitude;
			ti.m_DiffFromStart.x = diffVec.x / magnitude;
			ti.m_DiffFromStart.y = diffVec.y / magnitude;
		}
		else
		{
			ti.m_DiffFromStart = Vector2.zero;
			if ( bPhaseEnd ) { ti.m_bTrigger = true; }
		}

		ti.m_OldPos = ti.m_CurrentPos;
		ti.m_CurrentPos = ti.m_DiffFromStart;
		// Rebuilds the position as start + direction × distance, undoing the normalisation above.
		ti.m_CurrentPos = ti.m_CurrentPos * ti.m_DiffFromStart.z + ti.m_StartPos;
		ti.m_RawPos = curPos;
	}

	public void Update()
	{
		// Touches past the third reported this frame are ignored.
		int inputTouchCnt = (TOUCH_MAX < Input.touchCount) ? TOUCH_MAX : Input.touchCount;
		int inputTouchIdx = 0;

		// Bit i is set when slot i got input this frame; the tail of Update frees any slot whose
		// bit is clear.
		int availableFlags = 0;

		for (int i=0;i<TOUCH_MAX;i++ )
		{
			if (m_DblTouchInfo[i].IsAvailable() )
			{
				m_DblTouchInfo[i].m_Time += Frame.Instance.delta;
				// A window that has already fired is cleared here, so a double-tap trigger is
				// visible only until the next Update.
				if ( m_DblTouchInfo[i].m_Time >= THRESHOLD_DBLTOUCH_FRAME || m_DblTouchInfo[i].IsTrigger() )
				{
					m_DblTouchInfo[i].Clear();
				}
			}
		}

		for ( ; inputTouchIdx<inputTouchCnt; ++inputTouchIdx )
		{
			Touch touch = Input.GetTouch(inputTouchIdx);
			// A canceled touch leaves its slot unflagged, so the slot is freed at the end of this
			// frame.
			if ( touch.phase == TouchPhase.Canceled ) { continue; }	//ja	このフェーズは、端末の状態が変化して、タッチが不正確になったときに発生
			Vector2 rawTouchPos = touch.position;
			int idx = SearchTouchInfo( touch.fingerId );
			TouchPhase curTouchPhase = touch.phase;
			switch( touch.phase )
			{
			case TouchPhase.Began:
				// Takes a new slot even if the finger ID already has one. When all slots are busy,
				// idx stays -1 and the touch is untracked, though a double-tap window may still
				// open.
				idx = GetEmptyTouchInfo();	
				if (idx != INVALIDATE_IDX)
				{
					m_TouchInfo[idx].m_FingerID = touch.fingerId;
					m_TouchInfo[idx].m_StartPos = rawTouchPos;
					m_TouchInfo[idx].m_CurrentPos = rawTouchPos;
					m_TouchInfo[idx].m_OldPos = rawTouchPos;
					m_TouchInfo[idx].m_DiffFromStart = Vector3.zero;

					// Left wins only for a left-half touch while left is free. Any other touch,
					// including a left-half one when left is taken, goes to right if right is
					// free.
					if (m_HandIdToIdx[(int)eHandID.eLeft] == -1 && IsThisTouchOnHand(rawTouchPos, eHandID.eLeft))
					{
						m_HandIdToIdx[(int)eHandID.eLeft] = idx;
						MakeHandTouchInfo(eHandID.eLeft, m_TouchInfo[idx], rawTouchPos);
					}
					else if (m_HandIdToIdx[(int)eHandID.eRight] == -1)
					{
						m_HandIdToIdx[(int)eHandID.eRight] = idx;
						MakeHandTouchInfo(eHandID.eRight, m_TouchInfo[idx], rawTouchPos);
					}
				}
				// Each Began opens a new window in an empty slot, so a second Began by the same ID
				// starts its own window instead of adding to the first.
				int dblIdx = GetEmptyDoubleTouchInfo();
				if (dblIdx != INVALIDATE_IDX)
				{
					m_DblTouchInfo[dblIdx].Start( touch.fingerId, rawTouchPos );
				}
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				if ( idx != INVALIDATE_IDX )
				{
					UpdateTouchInfo( ref m_TouchInfo[idx], rawTouchPos, false );
					// Width 1280: a left-hand touch started at x=400 that reaches x=720 (right
					// half, 320 px) passes to right if right is free. The left mapping is dropped
					// either way.
					if (!IsThisTouchOnHand(rawTouchPos, eHandID.eLeft) && m_HandIdToIdx[(int)eHandID.eLeft] == idx && Mathf.Abs(rawTouchPos.x - m_HandTouchInfo[(int)eHandID.eLeft].m_StartPos.x) >= THRESHOLD_SWITCH_HAND)
					{
						if (IsThisTouchOnHand(rawTouchPos, eHandID.eRight) && m_HandIdToIdx[(int)eHandID.eRight] == -1)
						{	
							m_HandIdToIdx[(int)eHandID.eRight] = idx;
							MakeHandTouchInfo(eHandID.eRight, m_TouchInfo[idx], rawTouchPos);
						}
						m_HandIdToIdx[(int)eHandID.eLeft] = -1;
					}
					else if (!IsThisTouchOnHand(rawTouchPos, eHandID.eRight) && m_HandIdToIdx[(int)eHandID.eRight] == idx && Mathf.Abs(rawTouchPos.x - m_HandTouchInfo[(int)eHandID.eRight].m_StartPos.x) >= THRESHOLD_SWITCH_HAND)
					{
						if (IsThisTouchOnHand(rawTouchPos, eHandID.eLeft) && m_HandIdToIdx[(int)eHandID.eLeft] == -1)
						{
							m_HandIdToIdx[(int)eHandID.eLeft] = idx;
							MakeHandTouchInfo(eHandID.eLeft, m_TouchInfo[idx], rawTouchPos);
						}
						m_HandIdToIdx[(int)eHandID.eRight] = -1;
					}
					// Runs after any reassignment, so a hand just restarted at this position gets
					// a zero offset this frame.
					if (m_HandIdToIdx[(int)eHandID.eLeft] == idx)
					{ 
						UpdateTouchInfo( ref m_HandTouchInfo[(int)eHandID.eLeft], rawTouchPos, false );
					}
					else if (m_HandIdToIdx[(int)eHandID.eRight] == idx)
					{
						UpdateTouchInfo( ref m_HandTouchInfo[(int)eHandID.eRight], rawTouchPos, false );
					}
				}
				break;
			case TouchPhase.Ended:
				if ( idx != INVALIDATE_IDX )
				{
					// Passing true sets m_bTrigger when the touch ends within the same-touch
					// threshold.
					UpdateTouchInfo( ref m_TouchInfo[idx], rawTouchPos, true );
					if (m_HandIdToIdx[(int)eHandID.eLeft] == idx)
					{ 
						UpdateTouchInfo( ref m_HandTouchInfo[(int)eHandID.eLeft], rawTouchPos, true );
						}
						else if (m_HandIdToIdx[(int)eHandID.eRight] == idx)
						{
						UpdateTouchInfo( ref m_HandTouchInfo[(int)eHandID.eRight], rawTouchPos, true );
						}
				}
				// Counts this release on the first window for this finger whose start is near the
				// release point. A second tap by the same finger ID brings an earlier window to 2
				// and fires it.
				for ( int d=0; d<TOUCH_MAX; ++d )
				{
					if ( m_DblTouchInfo[d].m_FingerID == touch.fingerId && MathFunc.Distance( ref rawTouchPos, ref m_DblTouchInfo[d].m_StartPos ) <= THRESHOLD_SAMEDBLTOUCH_PIX )
					{
						UpdateTouchCnt( d, rawTouchPos );
						break;
					}
				}
				break;
			}
			// An ended touch stays available for this one frame with phase Ended, which is what
			// DetectTriggerOfSingleTouch looks for.
			if ( idx != INVALIDATE_IDX )
			{
				//ja		有効フラグ
				m_TouchInfo[idx].m_bAvailable = true;
				m_TouchInfo[idx].m_RawPos = rawTouchPos;
				m_TouchInfo[idx].m_TouchPhase = curTouchPhase;
				availableFlags |= (1<<idx);
			}
		}

		m_AvailableTouchCnt = 0;
		// The counter is increased after the clear, so a slot released in this pass still counts
		// for this frame.
		for ( int idx=0; idx<TOUCH_MAX; ++idx )
		{
			if ( m_TouchInfo[idx].m_bAvailable )
			{
				//ja		タッチ数が増やしたので、ここを修正
				if ( (availableFlags & (1<<idx)) == 0 ) 
				{
					m_TouchInfo[idx].m_bAvailable = false;
				}

				//ja		TOUCH_MAX以内の数処理しているから
				m_AvailableTouchCnt++;
			}
		}

		// A hand loses its mapping as soon as its slot is no longer available.
		if (m_HandIdToIdx[(int)eHandID.eLeft] != -1 && !m_TouchInfo[m_HandIdToIdx[(int)eHandID.eLeft]].m_bAvailable)
		{
			m_HandIdToIdx[(int)eHandID.eLeft] = -1;
			m_HandTouchInfo[(int)eHandID.eLeft].m_bAvailable = false;
		}
		if (m_HandIdToIdx[(int)eHandID.eRight] != -1 && !m_TouchInfo[m_HandIdToIdx[(int)eHandID.eRight]].m_bAvailable)
		{
			m_HandIdToIdx[(int)eHandID.eRight] = -1;
			m_HandTouchInfo[(int)eHandID.eRight].m_bAvailable = false;
		}
	}

	public bool IsAvailable( int idx )
	{
		return m_TouchInfo[idx].m_bAvailable;
	}

	//---Hand---
	public bool IsAvailable(eHandID tid)
	{
		// Reads the mapping rather than the record's m_bAvailable.
		return (m_HandIdToIdx[(int)tid] == -1) ? false : true;
	}
	public TOUCH_INFO GetInfo(eHandID tid)
	{
		return ( m_HandTouchInfo[(int)tid]);
	}
	//---------------
	public TOUCH_INFO	GetInfo( int idx )
	{
		return m_TouchInfo[idx];
	}

	public int GetAvailableTouchCnt()
	{
		return m_AvailableTouchCnt;
	}

	/// <summary>
	/// A tap is a slot that ended this frame within the same-touch threshold of its start and
	/// inside GameScreen's fixed-aspect area. Y is tested as size.y - pos.y, so the area is
	/// measured from the top edge.
	/// </summary>
	public bool DetectTriggerOfSingleTouch( out Vector2	pos, int idx )
	{
		if ( IsAvailable( idx ) )
		{
			TOUCH_INFO	ti = GetInfo( idx );
			if ( ti.m_TouchPhase == TouchPhase.Ended )
			{
				Vector2 diff = ti.m_RawPos - ti.m_StartPos;
				float magitude = MathFunc.Magnitude( ref diff );
				if ( magitude < THRESHOLD_SAMETOUCH_PIX )
				{
					pos = ti.m_RawPos;
					GameScreen screen = GameScreen.Instance;
					//ja	タップされたのがスクリーン内かどうか
					if ( pos.x >= screen.screenSpace.fixedAspectPos.x )
					{
						if ( pos.x <= screen.screenSpace.fixedAspectPos.x + screen.screenSpace.fixedAspectSize.x )
						{
							if ( screen.screenSpace.size.y - pos.y >= screen.screenSpace.fixedAspectPos.y )
							{
								if ( screen.screenSpace.size.y - pos.y <= screen.screenSpace.fixedAspectPos.y + screen.screenSpace.fixedAspectSize.y )
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		pos = Vector2.zero;
		return false;
	}

	public bool IsTriggerOfDoubleTouch( int idx )
	{
		return (m_DblTouchInfo[idx].IsAvailable() && m_DblTouchInfo[idx].IsTrigger());
	}

	/// <summary>
	/// Reports the window's start, which is where the first tap began.
	/// </summary>
	public bool DectectTriggerOfDoubleTouch( out Vector2 pos, int idx )
	{
		if ( IsTriggerOfDoubleTouch( idx ) )
		{
			pos = m_DblTouchInfo[idx].m_StartPos;
			return true;
		}
		pos = Vector2.zero;
		return false;
	}

	/// <summary>
	/// Uses the per-update change of the snapped position, so dir is not normalised. With threshold
	/// 54, old (100,100) and current (160,100) give dir (60,0,60). No flick is reported in the
	/// frame a touch begins.
	/// </summary>
	public bool GetFlick( out Vector3 dir, out Vector3 start, out Vector3 end, int idx )
	{
		if ( IsAvailable(idx) )
		{
			Vector2 diff = GetInfo( idx ).m_CurrentPos - GetInfo( idx ).m_OldPos;
			float magnitude = MathFunc.Magnitude( ref diff );
			if ( magnitude >= THRESHOLD_FLICK )
			{
				start = GetInfo( idx ).m_OldPos;
				end = GetInfo( idx ).m_CurrentPos;
				dir.x = diff.x;
				dir.y = diff.y;
				dir.z = magnitude;
				return true;
			}
		}
		start = Vector3.zero;
		end = Vector3.zero;
		dir = Vector3.zero;
		return false;
	}

	public bool GetFlick( out Vector3 dir, int idx )
	{
		Vector3 start, end;
		return GetFlick( out dir, out start, out end, idx );
	}
}
