/*
 * Moves room cameras and tracks touch input for them. RoomBGFitCamera sets an orthographic size
 * once so that a background of fixed pixel width fills the screen. Each frame, RoomGameCamera asks
 * RoomPinchEvent to fill a shared RoomPinchState and sends the flagged frames to OnPinchEvent,
 * which zooms relative to the size at pinch start. UpdateMove then runs a one-finger drag state
 * machine, lets movement decay after release, and clamps the position into a range that
 * CalcMoveRange derives from the rect given to SetMoveRange. IRoomCharaManager links a builder and
 * holds a shadow resource handle from SetLinkManager until BackLinkManager.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// cameraはorthographic
	/// </summary>
	public class RoomBGFitCamera : MonoBehaviour {
		/// <summary>
		/// Background size in pixels and world units per pixel; with 1/100 the default width of
		/// 1920 becomes 19.2 units.
		/// </summary>
		public float m_BGWidth = 1920.0f;
		public float m_BGHeight = 1080.0f;
		public float m_PixelUnit = 1.0f/100.0f;
		
		// Use this for initialization
		void Awake () {
			// Needs a Camera on the same GameObject and forces it to orthographic.
			Camera pc = this.gameObject.GetComponent<Camera>();
			pc.orthographic = true;

			float fscreenratio = (float)Screen.height / (float)Screen.width;
			
			
			float fbgwidth = m_BGWidth * m_PixelUnit;
			float fbgheight = fbgwidth * fscreenratio;




			// The width of the background is fitted to the screen. For example, on a 1920x1080
			// landscape screen the ratio is 0.5625, so the height is 19.2 × 0.5625 = 10.8 and the
			// size is 5.4 − 0.01 = 5.39.
			pc.orthographicSize = fbgheight * 0.5f - m_PixelUnit;
		}
		
	}
}


namespace Star
{
	/// <summary>
	/// m_Camera gives the size and aspect used in the math, while m_Transform is what actually
	/// moves; both are assigned in the inspector.
	/// </summary>
	public class RoomGameCamera : MonoBehaviour {

		[SerializeField] private Camera m_Camera = null;
		[SerializeField] private Transform m_Transform = null;


		private RoomPinchEvent	m_PinchEventListener = null;
		private RoomPinchState	m_PinchState = null;

		private float			m_ThresholdMovePixel = 0;

		private bool			m_IsPinching = false;

		/// <summary>
		/// Allowed range for m_Transform's local x and y. It starts as Rect.zero, which pins the
		/// camera at the origin until CalcMoveRange fills it in.
		/// </summary>
		private Rect			m_MoveRange = new Rect();
		private Rect			m_MoveRect = new Rect();
		private Vector2			m_MoveCenter = new Vector2();

		[SerializeField] private float			m_ThresholdMoveRatio = 0.005f;

		[SerializeField] private float			m_SizeMin = 1.5f;
		[SerializeField] private float			m_SizeMax = 4.0f;
		
		void Awake()
		{
			m_MoveRange = Rect.zero;
			m_PinchEventListener = new RoomPinchEvent();
			m_PinchState = new RoomPinchState();
			// The dead zone in pixels is taken from the shorter side of the screen, e.g. 1080 ×
			// 0.005 = 5.4 on a 1920x1080 screen.
			m_ThresholdMovePixel = (Screen.width > Screen.height) ? (Screen.height * m_ThresholdMoveRatio) : (Screen.width * m_ThresholdMoveRatio);
		}

		// Update is called once per frame
		void Update () {
			// UpdatePinch rewrites the shared state every frame, and only flagged frames reach
			// OnPinchEvent, so zooming happens before the drag update.
			m_PinchEventListener.UpdatePinch(m_PinchState);
			if (m_PinchState.m_Event) {
				OnPinchEvent(m_PinchState);
			}

			UpdateMove();
			
		}


//移動&ズーム制御の有効無効
		private bool			m_IsControllable = true;

		public void SetIsControllable(bool flg)
		{
			// Turning control off also ends any drag or pinch, so UpdateMove lets the last
			// movement coast to a stop instead of following touches.
			m_IsControllable = flg;
			if (m_IsControllable == false) {
				this.IsDragging = false;
				m_IsPinching = false;
			}
		}
//ズーム操作

		void SetZoom(float size)
		{
			// When the current pinch distance is zero, the ratio is 0 and the size divided by it
			// is infinite. That size is dropped here instead of being clamped.
			if ( float.IsInfinity(size) || float.IsNaN(size) ) {
				return;
			}

			float setSize = Mathf.Clamp(size, m_SizeMin, m_SizeMax);
			// The range is computed for the new size before that size is applied, so the clamp
			// below uses the range that matches the new zoom.
			CalcMoveRange(setSize);
			m_Camera.orthographicSize = setSize;

			if (m_Transform.localPosition.x > m_MoveRange.xMax ) {
				m_Transform.localPosition = new Vector3(m_MoveRange.xMax, m_Transform.localPosition.y, m_Transform.localPosition.z);
			} else
			if (m_Transform.localPosition.x < m_MoveRange.xMin ) {
				m_Transform.localPosition = new Vector3(m_MoveRange.xMin, m_Transform.localPosition.y, m_Transform.localPosition.z);
			}

			if (m_Transform.localPosition.y > m_MoveRange.yMax ) {
				m_Transform.localPosition = new Vector3(m_Transform.localPosition.x, m_MoveRange.yMax, m_Transform.localPosition.z);
			} else
			if (m_Transform.localPosition.y < m_MoveRange.yMin ) {
				m_Transform.localPosition = new Vector3(m_Transform.localPosition.x, m_MoveRange.yMin, m_Transform.localPosition.z);
			}
			
		}

		private float			m_SizeOnStartPinch = 1.0f;

		public void OnPinchEvent(RoomPinchState pevent)
		{
			if (m_IsControllable == false) {
				return;	//操作不可
			}
			// While two fingers are down, the whole pinch is ignored if either touch is over UI.
			if( pevent.IsPinching && ( UIUtility.CheckPointOverUI( InputTouch.Inst.GetInfo(0).m_CurrentPos ) ||
				UIUtility.CheckPointOverUI( InputTouch.Inst.GetInfo(1).m_CurrentPos ) ) ) {
				return;	//UIタッチはスルー( UGUIのタッチを取る手段がなさそう、手動でチェック )
			}

			if ( pevent.IsPinching ) {
				if (m_IsPinching == false) {
					m_IsPinching = true;
					m_SizeOnStartPinch = m_Camera.orthographicSize;
				}
				// Spreading the fingers to twice the start distance gives a ratio of 2, which
				// turns a start size of 3 into 1.5. Pinching to half the distance gives 6, which
				// is clamped to 4.
				SetZoom ( m_SizeOnStartPinch/pevent.PinchRatio );
			} else {
				// The end event clears the flag, so the next pinch records a fresh start size.
				m_IsPinching = false;
			}
		}

//BGのドラッグ

		enum eDragState {
			None = -1,
			Ready = 0,
			Dragging,
		};

		private eDragState		m_DragState = eDragState.None;

		/// <summary>
		/// Setting this to true jumps straight to Dragging, and setting it to false returns to
		/// None; neither goes through Ready.
		/// </summary>
		public bool IsDragging {
			get {
				return (m_DragState == eDragState.Dragging);
			}
			set {
				if (value) {
					m_DragState = eDragState.Dragging;
				} else {
					m_DragState = eDragState.None;
				}
			}
		}


		[SerializeField] private float			m_Inertia = 0.2f;	//慣性すげぇ適当
		/// <summary>
		/// Margin in world units by which the view may go past each side of the move rect.
		/// </summary>
		[SerializeField] private float			m_SpaceLimitX = 1.0f;	//余白指定
		[SerializeField] private float			m_SpaceLimitY = 1.0f;
		public void SetMoveRange(Rect frect)
		{
			m_MoveRect = frect;
			m_MoveCenter = frect.center;


			UpdateMoveRange();
		}

		void UpdateMoveRange()
		{
			CalcMoveRange(m_Camera.orthographicSize);
		}

		void CalcMoveRange(float orthographicSize)
		{

			// orthographicSize is half the view height, and multiplying by aspect gives half the
			// view width.
			float width = orthographicSize*m_Camera.aspect;
			float height = orthographicSize;
			// Example: with a rect from −5 to 5, a margin of 1, size 2 and aspect 16:9, the half
			// width is 3.556, so x may range from −2.444 to 2.444.
			float xMin = m_MoveRect.xMin - m_SpaceLimitX + width;
			float xMax = m_MoveRect.xMax + m_SpaceLimitX - width;
			// If the view is wider than the rect plus its margins, xMin passes the center, and the
			// axis is locked to the center instead of getting an inverted range.
			if (xMin > m_MoveCenter.x) {
				xMin = m_MoveCenter.x;
				xMax = m_MoveCenter.x;
			}
			m_MoveRange.xMin = xMin;
			m_MoveRange.xMax = xMax;


			float yMin = m_MoveRect.yMin - m_SpaceLimitY + height;
			float yMax = m_MoveRect.yMax + m_SpaceLimitY - height;
			if (yMin > m_MoveCenter.y) {
				yMin = m_MoveCenter.y;
				yMax = m_MoveCenter.y;
			}
			m_MoveRange.yMin = yMin;
			m_MoveRange.yMax = yMax;

		}


		/// <summary>
		/// Movement of the last frame in world units, kept after release to drive the inertia.
		/// </summary>
		private Vector2			m_vMove = Vector2.zero;

		void UpdateMove()
		{
			//操作不可なら入力は見ない
			if (m_IsControllable) {
				int ntouchnum = InputTouch.Inst.GetAvailableTouchCnt();

				//状態遷移
				switch ( m_DragState ) {
				case eDragState.None:
					// A drag can start only from a new single touch that began outside UI while no
					// pinch is active.
					if (ntouchnum == 1 && m_IsPinching == false) {
						InputTouch.TOUCH_INFO pinfo = InputTouch.Inst.GetInfo(0);
						if ((pinfo.m_bAvailable == true) &&
							(pinfo.m_TouchPhase == TouchPhase.Began) &&
							(UIUtility.CheckPointOverUI( pinfo.m_StartPos) == false)
						) {
							m_DragState = eDragState.Ready;
						}
					}
					break;

				case eDragState.Ready:
					bool flgready = true;
					if (ntouchnum == 1 && m_IsPinching == false) {
						InputTouch.TOUCH_INFO pinfo = InputTouch.Inst.GetInfo(0);
						if ((pinfo.m_bAvailable == true)) {
							switch (pinfo.m_TouchPhase){
							case TouchPhase.Stationary:
							case TouchPhase.Moved:
								flgready = false;
								// The z component of m_DiffFromStart is compared with the pixel
								// dead zone, so small jitter stays in Ready.
								if (pinfo.m_DiffFromStart.z >= this.m_ThresholdMovePixel) {
									m_DragState = eDragState.Dragging;
								}
							break;
							}
						}
					}

					// Any other phase, any touch count other than one, or an active pinch drops
					// Ready back to None.
					if (flgready) {
						m_DragState = eDragState.None;
					}
					break;

				case eDragState.Dragging:
					bool flgdrag = true;
					if (ntouchnum == 1 && m_IsPinching == false) {
						InputTouch.TOUCH_INFO pinfo = InputTouch.Inst.GetInfo(0);
						if ((pinfo.m_bAvailable == true)) {
							switch (pinfo.m_TouchPhase){
							case TouchPhase.Stationary:
							case TouchPhase.Moved:
								flgdrag = false;
								//移動量
								m_vMove = pinfo.m_DiffFromPrev * pinfo.m_DiffFromPrev.z;
								// Converts pixels to world units. With size 3, a screen width of
								// 1920 and aspect 16:9, one pixel of x is 6/1920 × 1.778, about
								// 0.0056 units.
								m_vMove.x *= m_Camera.orthographicSize * 2.0f / (float)(Screen.width) * m_Camera.aspect;
								m_vMove.y *= m_Camera.orthographicSize * 2.0f / (float)(Screen.height) ;
								// The movement is subtracted so that the scene follows the finger.
								m_Transform.localPosition += new Vector3(-m_vMove.x, -m_vMove.y, 0);
							break;
							}
						}
					}

					if (flgdrag) {
						m_DragState = eDragState.None;
					}
					break;


				default:
					break;
				}
			}

			if ( (IsDragging == false) && (m_IsPinching == false) ) {
				// After release, the movement shrinks by (1 − m_Inertia) each frame. With 0.2, a
				// step of 1 becomes 0.8, then 0.64, and so on.
				m_vMove *= (1.0f - m_Inertia);
				if (m_vMove.sqrMagnitude > 0) {
					m_Transform.localPosition += new Vector3(-m_vMove.x, -m_vMove.y, 0);
				}
			}
			if (m_IsPinching) {
				m_vMove = Vector2.zero;
			}

			// The clamp runs every frame, even while control is off, so a glide cannot carry the
			// camera outside m_MoveRange.
			if (m_Transform.localPosition.x > m_MoveRange.xMax ) {
				m_Transform.localPosition = new Vector3(m_MoveRange.xMax, m_Transform.localPosition.y, m_Transform.localPosition.z);
			} else
			if (m_Transform.localPosition.x < m_MoveRange.xMin ) {
				m_Transform.localPosition = new Vector3(m_MoveRange.xMin, m_Transform.localPosition.y, m_Transform.localPosition.z);
			}

			if (m_Transform.localPosition.y > m_MoveRange.yMax ) {
				m_Transform.localPosition = new Vector3(m_Transform.localPosition.x, m_MoveRange.yMax, m_Transform.localPosition.z);
			} else
			if (m_Transform.localPosition.y < m_MoveRange.yMin ) {
				m_Transform.localPosition = new Vector3(m_Transform.localPosition.x, m_MoveRange.yMin, m_Transform.localPosition.z);
			}
		}


		public bool IsCheckTouchSlide(Vector2 fpos1, Vector2 fpos2 )
		{
			// True when two screen points are farther apart than the pixel dead zone.
			bool ret = (fpos1 - fpos2).magnitude > m_ThresholdMovePixel;
			return ret;
		}

	}
}



//ピンチイン・アウト値の制御
namespace Star {
	public class RoomPinchState
	{
		/// <summary>
		/// Set only on frames where a pinch starts, changes or ends.
		/// </summary>
		public bool m_Event = false;
		public bool IsPinching = false;
		public float PinchRatio = 1.0f;
	}

	public class RoomPinchEvent
	{
		private float m_CurrentPinchDist = 0;

		private float m_OldPinchRatio = 0;

		public float InitialPinchDist { get; set; }
		public bool IsPinching { get; set; }
		public Vector2 FocusedPos { get; set; }
		public float PinchRatio { get; set; }

		public void UpdatePinch(RoomPinchState pstate)
		{
			pstate.m_Event = false;
			// Only exactly two touches count as a pinch, so adding a third finger ends the pinch
			// just as lifting one does.
			if (Input.touchCount == 2) {
				if (IsPinching == false) {
					// Later ratios are measured against this distance. For example, 200 pixels at
					// the start and 300 now gives a ratio of 1.5.
					InitialPinchDist = CalcPinchDist();
					m_CurrentPinchDist = InitialPinchDist;
					PinchRatio = 1.0f;
					FocusedPos = CalcFocusPos();
					IsPinching = true;
					pstate.m_Event = true;
					pstate.IsPinching = IsPinching;
					pstate.PinchRatio = PinchRatio;
				} else {
					m_OldPinchRatio = PinchRatio;
					m_CurrentPinchDist = CalcPinchDist();
					PinchRatio = m_CurrentPinchDist / InitialPinchDist;
					if ( m_OldPinchRatio != m_CurrentPinchDist ) {
						pstate.m_Event = true;
						pstate.IsPinching = IsPinching;
						pstate.PinchRatio = PinchRatio;
					}
				}
			} else {
				if (IsPinching) {
					m_CurrentPinchDist = 1.0f;
					InitialPinchDist = 1.0f;
					// The ratio of −1 is not used by OnPinchEvent, because the end event has
					// IsPinching set to false.
					PinchRatio = -1.0f;	//不正値
					IsPinching = false;
					pstate.m_Event = true;
					pstate.IsPinching = IsPinching;
					pstate.PinchRatio = PinchRatio;
				}
			}
		}

		private Vector2 CalcFocusPos()
		{
			if (Input.touchCount == 2) {
				//二点のピンチなら、中間が焦点となる
				Vector2 pos0 = Input.touches[0].position;
				Vector2 pos1 = Input.touches[1].position;
				Vector2 center = (pos0 + pos1) * 0.5f;
				return center;
			}
			return Input.mousePosition;	//1点の場合はマウス入力座標
		}

		private float CalcPinchDist()
		{
			if (Input.touchCount == 2) {
				//二点間の距離
				Vector2 pos0 = Input.touches[0].position;
				Vector2 pos1 = Input.touches[1].position;
				return (pos0-pos1).magnitude;
			}
			// Any other touch count gives a distance of 0.
			return 0;

		}
	}
}


namespace Star
{


	public class IRoomCharaManager : MonoBehaviour
	{
		public RoomBuilder m_Builder;	//親ビルダー

		private Galvitia.GalvitiaResource.Handler		m_ShadowHndl = null;


		/// <summary>
		/// fmode picks whether RoomCharaManager or RoomFriendCharaManager is added to plink. The
		/// builder is then linked through the virtual SetLinkManager.
		/// </summary>
		static public IRoomCharaManager LinkUpManager(GameObject plink, RoomBuilder pbuilder, long fplayerid, bool fmode)
		{
			IRoomCharaManager prmgr;
			if (fmode) {
				prmgr = plink.AddComponent<RoomCharaManager>();
			} else {
				prmgr = plink.AddComponent<RoomFriendCharaManager>();
			}
			
			prmgr.SetLinkManager(pbuilder);
			
			return prmgr;
		}

		public virtual void SetLinkManager(RoomBuilder pbuilder)
		{
			m_Builder = pbuilder;

			RoomActionDataPakage.ReadPakage();
			
			
			// The handle lives from here until BackLinkManager releases it; IsAcitveResource
			// reports whether it has finished loading.
			m_ShadowHndl = ObjectResourceManager.CreateHandle(RoomUtility.GetRoomShadowResourcePath());
			
		}


		public bool IsAcitveResource()
		{
			bool flg = true;



			if (m_ShadowHndl.IsDone == false) {
				flg = false;
			}
			return flg;
		}

		public Galvitia.GalvitiaResource.Handler GetShadowResource()
		{
			return m_ShadowHndl;
		}

		public virtual void BackLinkManager()
		{
			// Clearing the field makes a second call do nothing.
			if (m_ShadowHndl != null) {
				ObjectResourceManager.ReleaseHandle(m_ShadowHndl);
				m_ShadowHndl = null;
			}
		}

		public virtual bool IsBuild()
		{
			// The base reports itself as built straight away.
			return true;
		}

		public virtual void ResetState()
		{
		}

		//一時停止
		public void StopAction(bool fstop)
		{
		}

		public virtual void AbortAllCharaObjEventMode (Vector2 fsetpos, Vector2 frect)
		{
		}

		//manageデータから生成
		public virtual void SetUpRoomCharacter()
		{
		}
		//delete

		public virtual void DeleteChara()
		{
		}

		//一人だけ削除。引数にmanageidを取る
		public virtual void DeleteCharacter(long fmanageid, bool fcutout = false)
		{
		}



		public virtual void RefreshCharaCall()
		{
			// Passes null to RefreshManageChara.
			FieldMapManager.RefreshManageChara(null);
		}

//アクションポップから呼ばれる
		public bool CheckAction(Star.UI.Room.RoomGreet.eCategory fcategory, long fmanageid)
		{
			// Packs the category and the character's manage id into a popup packet for the builder
			// to send. The method returns true in every case.
			RoomComActionPopup packet = new RoomComActionPopup();
			packet.m_CharaManageID = fmanageid;
			packet.m_CategoryID = fcategory;

			m_Builder.SendActionToMain(packet);

			return true;
			
		}


	}
}
