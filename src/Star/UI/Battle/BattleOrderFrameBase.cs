/*
 * Moves a battle order frame along x, either at a constant speed toward a goal or by chasing
 * another RectTransform, and can lift it up and back down as a detour. LaneMove, FreeMove,
 * FreeWaitMove, MoveToConstSpeed, MoveToKeepSpeed, ChaseTo and Detour only set m_MoveParam,
 * m_ChaseTarget and m_DetourState. Update then steps the detour state machine each frame, and
 * LateUpdate applies chase steps after it. Setup must run first, because most methods use the
 * cached RectTransform and CanvasGroup directly. Alpha fades through an iTween value tween whose
 * callbacks write into the CanvasGroup.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	public class BattleOrderFrameBase : MonoBehaviour {
		public enum eMoveType{
			Lane,
			Free,
			FreeStop,	//自由の停止中
		}
		/// <summary>
		/// A detour raises the frame to y = 56 and lowers it back to y = 0. Speeds are local units
		/// per second and are multiplied by Time.deltaTime in each step.
		/// </summary>
		protected const float DETOUR_UP_Y = 56;
		protected const float DETOUR_DOWN_Y = 0;
		protected const float DETOUR_LANEMOVE_SPEED = 256;
		protected const float DETOUR_FREEUP_SPEED = 2048;
		protected const float DETOUR_FREEDOWN_SPEED = 256;
		protected const float JUMPHEIGHT = 38;
		/// <summary>
		/// Holds the goal x and the speed of a constant-speed horizontal move. A null m_MoveParam
		/// means no move is pending.
		/// </summary>
		protected class MoveParam
		{
			public float m_Goal;
			public float m_Speed;
			public MoveParam(float goal,float speed) { m_Goal = goal;m_Speed = speed; }
		}
		[SerializeField]
		protected ColorGroup m_BaseColorGroup;
		[SerializeField]
		protected BlinkCanvasGroup m_Blink;
		[SerializeField]
		protected GameObject m_JumpUpObj;
		protected bool m_IsPlayer;
		protected readonly Color PLAYER_COLOR = new Color(112.0f/(float)0xFF,232.0f/(float)0xFF,195.0f/(float)0xFF);
		protected readonly Color ENEMY_COLOR = new Color(255.0f/(float)0xFF,134.0f/(float)0xFF,3.0f/(float)0xFF);
		protected readonly Color CURRENT_COLOR = new Color(255.0f/(float)0xFF,106.0f/(float)0xFF,152.0f/(float)0xFF);
		protected eMoveType		m_MoveType = eMoveType.FreeStop;

		protected float		m_OrderValue = -1.0f;//自由移動の並び順

		public enum eDetourState {
			None,
			Down,
			Up,
			Detour,   //迂回中
		}
		/// <summary>
		/// The detour cycles through None, Up, Detour, Down and back to None; MoveWithLaneChange
		/// and the update steps drive the changes.
		/// </summary>
		protected eDetourState	m_DetourState = eDetourState.None;
		/// <summary>
		/// When true, the rise uses the fast speed (2048 instead of 256). Only Detour() sets this.
		/// </summary>
		protected bool			m_IsFreeDetour;
		protected RectTransform	m_ChaseTarget;
		protected float			m_ChaseSpeed;
		protected MoveParam		m_MoveParam;

		public GameObject GameObject {
			get { 
				if(m_GameObject == null){
					m_GameObject = GetComponent<GameObject>();
				}
				return m_GameObject;
			}
		}
		public RectTransform RectTransform {
			get { 
				if(m_RectTransform == null){
					m_RectTransform = GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}
		public float Alpha {
			get { return m_CanvasGroup.alpha; }
		}
		public float OrderValue{
			get{ return m_OrderValue; }
			set{ m_OrderValue = value; }
		}
		public bool IsChaseMove{
			get{ return m_ChaseTarget != null; }
		}
		public bool IsEnableJump{ get; set; }

		public virtual bool IsChara()
		{
			return false;
		}
		public virtual bool IsCard()
		{
			return false;
		}
		
		public virtual void Setup() {
			m_GameObject = gameObject;
			m_RectTransform = m_GameObject.GetComponent<RectTransform> ();
			m_CanvasGroup = GetComponent<CanvasGroup> ();
			m_Blink.enabled = false;
		}

		public float GetGoalPos(){
			if( m_MoveParam != null ){
				return m_MoveParam.m_Goal;
			}
			return RectTransform.localPosition.x;
		}
		//指定した時間で進む座標
		public Vector2 GetNextPos(float sec){
			// Example: x = 100, goal 40, speed 200, sec 0.1 gives distance -60 and cf -1. fadd is
			// capped to 20, so the result is x = 80. With no MoveParam the goal is the current x,
			// so the position is returned unchanged.
			float distanceX = GetGoalPos() - RectTransform.localPosition.x;
			float cf = 1;
			if( distanceX != 0 ){
				cf = distanceX / Mathf.Abs(distanceX);
			}
			float fadd = Mathf.Abs(distanceX);
			if( m_MoveParam != null && fadd > m_MoveParam.m_Speed * sec){
				fadd = m_MoveParam.m_Speed * sec;
			}
			return new Vector2(RectTransform.localPosition.x + fadd * cf,RectTransform.localPosition.y);
		}
		//移動時の衝突範囲を指定した時間と現在の座標で取得
		public void MoverCollision(float sec,out float left,out float right){
			float fnextx = GetNextPos(sec).x;
			float fx = m_RectTransform.localPosition.x;
			if( fnextx < fx ){
				left = fnextx;
				right = fx;
			}else{
				left = fx;
				right = fnextx;
			}
			// Each side is widened by 0.495 of the width. For width 100 moving from x 80 to 100,
			// the range is 30.5 to 149.5.
			left = left - m_RectTransform.rect.width * 0.495f;
			right = right + m_RectTransform.rect.width * 0.495f;
		}

		public virtual void Destroy() {
		}

		public bool IsPlayer() {
			return m_IsPlayer;
		}
		public enum eJumpState
		{
			None,
			Up,
			Down
		}
		protected eJumpState	m_JumpState = eJumpState.None;
		protected float			m_JumpDuration;//sec
		private bool UpdateMoveX()
		{
			if(m_MoveParam != null){
				// Snaps to the goal once it is within one frame's step, so x never overshoots back
				// and forth. Returns true when the move is done or when there is no move.
				if(IsMoveEnd())
				{
					m_RectTransform.localPosX(m_MoveParam.m_Goal);
					return true;
				}
				else if(m_RectTransform.localPosition.x < m_MoveParam.m_Goal) {
					m_RectTransform.localPosX(m_RectTransform.localPosition.x + m_MoveParam.m_Speed * Time.deltaTime);
				} else if (m_RectTransform.localPosition.x > m_MoveParam.m_Goal) {
					m_RectTransform.localPosX(m_RectTransform.localPosition.x - m_MoveParam.m_Speed * Time.deltaTime);
				}
				return false;
			}
			return true;
		}

		private bool IsMoveEnd(){
			float dis = Mathf.Abs(m_RectTransform.localPosition.x - m_MoveParam.m_Goal);
			// With speed 0, the move ends only if x already equals the goal.
			if( dis <= m_MoveParam.m_Speed * Time.deltaTime) {
				return true;
			}
			return false;
		}

		private void UpdateWithMoveParam(){
			switch(m_DetourState){
				case eDetourState.None:{
					if( m_MoveParam != null )
					{
						// Lane and Free advance x. FreeStop does not move x; it only drops the
						// move once x is within one step of the goal.
						if(m_MoveType == eMoveType.Lane ||  m_MoveType == eMoveType.Free ){
							if(UpdateMoveX())
							{
								m_MoveParam = null;
							}
						}else{
							if(IsMoveEnd())
							{
								m_MoveParam = null;
							}
						}
						
					}
				}break;
				case eDetourState.Up:{
					float fspeed = DETOUR_LANEMOVE_SPEED;
					if( m_IsFreeDetour ){
						fspeed = DETOUR_FREEUP_SPEED;
					}
					// Snaps to the detour height and enters Detour once the remaining gap fits in
					// one step. At 256 units per second and 1/60 s, a step is about 4.27.
					if(DETOUR_UP_Y - m_RectTransform.localPosition.y <= fspeed * Time.deltaTime){
						m_RectTransform.localPosY(DETOUR_UP_Y);
						m_DetourState = eDetourState.Detour;
					}
					else{
						m_RectTransform.localPosY(m_RectTransform.localPosition.y + fspeed * Time.deltaTime);
					}
				}break;
				case eDetourState.Detour:{
					// On the raised line the frame moves to its goal, then starts descending. With
					// no goal and no chase target it descends at once. With a chase target it
					// stays up while LateUpdate moves it.
					if(m_MoveParam != null)
					{
						if(UpdateMoveX())
						{
							m_DetourState = eDetourState.Down;
						}
					}
					else if(m_ChaseTarget == null){
						m_DetourState = eDetourState.Down;
					}
				}break;
				case eDetourState.Down:{
					float fspeed = DETOUR_LANEMOVE_SPEED;
					if( m_IsFreeDetour ){
						fspeed = DETOUR_FREEDOWN_SPEED;
					}
					// The landing height is 0, so y itself is the remaining gap. Landing sets the
					// move type to Free.
					if(m_RectTransform.localPosition.y <= fspeed * Time.deltaTime){
						m_RectTransform.localPosY(DETOUR_DOWN_Y);
						m_DetourState = eDetourState.None;
						m_MoveType = eMoveType.Free;
					}
					else{
						m_RectTransform.localPosY(m_RectTransform.localPosition.y - fspeed * Time.deltaTime);
					}
				}break;
				default:break;
			}
		}
		public virtual void Update() {
			UpdateWithMoveParam();
		}

		public virtual void LateUpdate()
		{
			// No chasing happens while rising. In None state the whole localPosition, y included,
			// is copied from the target.
			if(m_DetourState != eDetourState.Up ){
				if(m_ChaseTarget != null)
				{
					//迂回中ではないなら追跡
					if( m_DetourState == eDetourState.None ){
						m_RectTransform.localPosition = m_ChaseTarget.localPosition;
					}
					else{
						float fdis = Mathf.Abs(m_RectTransform.localPosition.x - m_ChaseTarget.localPosition.x);
						if(fdis > m_ChaseSpeed * Time.deltaTime)
						{
							// Unit direction times the step. Example: target 300 from 100, speed
							// 400, deltaTime 0.02 gives +8.
							float ffadd = (m_ChaseTarget.localPosition.x - m_RectTransform.localPosition.x) / fdis * m_ChaseSpeed * Time.deltaTime;
							m_RectTransform.localPosX(m_RectTransform.localPosition.x + ffadd);
						}
						else
						{
							m_RectTransform.localPosX(m_ChaseTarget.localPosition.x);
							// Once the target is reached, the huge speed makes later frames snap
							// onto it, and the lowering call turns Up or Detour into Down.
							m_ChaseSpeed = 100000;
							if(m_DetourState != eDetourState.None){
								MoveWithLaneChange(false);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The current highlight takes priority over the player or enemy tint; all three use
		/// multiply blending.
		/// </summary>
		public void SetCurrent(bool flg) {
			if( flg ){
				m_BaseColorGroup.ChangeColor(CURRENT_COLOR,ColorGroup.eColorBlendMode.Mul,1.0f);
			}else if( m_IsPlayer){
				m_BaseColorGroup.ChangeColor(PLAYER_COLOR,ColorGroup.eColorBlendMode.Mul,1.0f);
			}else{
				m_BaseColorGroup.ChangeColor(ENEMY_COLOR,ColorGroup.eColorBlendMode.Mul,1.0f);
			}
		}
		public void SetActive(bool flag) {
			m_GameObject.SetActive(flag);
		}
		public void SetPos(Vector3 position) 
		{
			// StopMove keeps m_MoveParam, so a goal set earlier is dropped only when x is within
			// one step of it.
			StopMove();
			m_RectTransform.localPosition = position;
		}
		public void SetMoveType(eMoveType moveType){
			m_MoveType = moveType;
		}
		public eMoveType GetMoveType(){
			return m_MoveType;
		}
		/// <summary>
		/// Resets the height, detour and chase, and sets FreeStop.
		/// </summary>
		public void StopMove(){
			m_MoveType = eMoveType.FreeStop;
			m_RectTransform.localPosY(0);
			m_DetourState = eDetourState.None;
			m_ChaseTarget = null;
		}
		//レーン移動
		public void LaneMove(float goalPosX,float speed){
			// The frame is reset only when it is not detouring. A frame mid-detour keeps its
			// state, so MoveToConstSpeed(false) moves it into Down.
			if(m_DetourState == eDetourState.None)
			{
				StopMove();
			}
			m_MoveType = eMoveType.Lane;
			MoveToConstSpeed(goalPosX,speed,false);
		}
		//自由移動
		public void FreeWaitMove(float goalPosX,float speed){
			if(m_DetourState == eDetourState.None)
			{
				StopMove();
			}
			m_MoveType = eMoveType.FreeStop;
			MoveToConstSpeed(goalPosX,speed,false);
		}
		public void FreeMove(float goalPosX,float speed){
			if(m_DetourState == eDetourState.None)
			{
				StopMove();
			}
			m_MoveType = eMoveType.Free;
			MoveToConstSpeed(goalPosX,speed,false);
		}
		
		/// <summary>
		/// With detour true the frame rises unless it is already Up or Detour. With false, an Up or
		/// Detour frame starts descending.
		/// </summary>
		public void MoveToConstSpeed(float goalPosX,float speed,bool detour) {
			m_ChaseTarget = null;
			m_MoveParam = new MoveParam(goalPosX,speed);
			MoveWithLaneChange(detour);
		}
		public void MoveToKeepSpeed(float goalPosX,float speed = 0)
		{
			m_ChaseTarget = null;
			// A move already in progress keeps its speed and only changes its goal. Otherwise the
			// given speed is used (default 0, which leaves x unmoved) and the type becomes Free.
			if(m_MoveParam != null && m_MoveParam.m_Speed > 0)
			{
				m_MoveParam = new MoveParam(goalPosX,m_MoveParam.m_Speed);
				MoveWithLaneChange(false);
			}
			else
			{
				MoveToConstSpeed(goalPosX,speed,false);
				m_MoveType = eMoveType.Free;
			}
		}
		/// <summary>
		/// A non-null target raises the frame, and LateUpdate then pulls it toward the target's x.
		/// A null target leaves it stopped.
		/// </summary>
		public void ChaseTo(RectTransform chaseTarget, float speed)
		{
			StopMove();
			m_MoveParam = null;
			m_ChaseTarget = chaseTarget;
			m_ChaseSpeed = speed;
			if(chaseTarget != null)
			{
				MoveWithLaneChange(true);
			}
			else{
				m_MoveType = eMoveType.FreeStop;
			}
		}
		public void Detour()
		{	
			// Uses the fast rise. The descent still uses DETOUR_FREEDOWN_SPEED.
			MoveWithLaneChange(true,true);
		}
		private void MoveWithLaneChange(bool detourMode,bool isFree=false)
		{
			if(detourMode)
			{
				// A frame already Up or Detour is left alone, so repeated calls do not restart the
				// rise.
				if(m_DetourState != eDetourState.Detour && m_DetourState != eDetourState.Up )
				{
					m_DetourState = eDetourState.Up;
				}
				m_IsFreeDetour = isFree;
			}
			else 
			{
				if(m_DetourState == eDetourState.Detour || m_DetourState == eDetourState.Up)
				{
					m_DetourState = eDetourState.Down;
				}
				m_IsFreeDetour = isFree;
			}
		}
		
		public void SetBlink(bool flg) {
			m_Blink.enabled = flg;
		}
		
		protected bool m_IsFade;
		protected CanvasGroup m_CanvasGroup;
		protected RectTransform m_RectTransform;
		protected GameObject m_GameObject;
		/// <summary>
		/// Tweens from the current alpha to value with easeOutQuad. It calls OnUpdateAlpha on each
		/// step and OnCompleteAlpha at the end, both on m_GameObject. Blink is switched off first.
		/// </summary>
		public void Fade(float value, float duration) {
			m_Blink.enabled = false;

			Hashtable hashTable = new Hashtable ();
			hashTable.Add ("from", m_CanvasGroup.alpha);
			hashTable.Add ("to", value);
			hashTable.Add ("time", duration);
			hashTable.Add ("easeType", iTween.EaseType.easeOutQuad);
			hashTable.Add ("onupdate", "OnUpdateAlpha");
			hashTable.Add ("onupdatetarget", m_GameObject);
			hashTable.Add ("oncomplete", "OnCompleteAlpha");
			hashTable.Add ("oncompletetarget", m_GameObject);
			iTween.ValueTo (m_GameObject, hashTable);
			
			m_IsFade = true;
		}
		
		public void OnUpdateAlpha(float value) {
			// Once SetAlpha has cleared m_IsFade, late tween callbacks are ignored.
			if(!m_IsFade) {
				return;
			}

			m_CanvasGroup.alpha = value;
		}
	
		public void OnCompleteAlpha() {
			m_IsFade = false;
		}
		
		public void SetAlpha(float value) {
			// The value tween is stopped only while the object is active in the hierarchy.
			if(m_GameObject.activeInHierarchy) {
				iTween.Stop(m_GameObject, "value");
			}
			
			m_IsFade = false;
			m_CanvasGroup.alpha = value;
		}
		public bool isMove()
		{
			// True while a goal is pending or a detour runs, but only if the frame is visible. A
			// chase in None state with no goal counts as not moving.
			return (m_MoveParam != null || m_DetourState != eDetourState.None) && Alpha > 0;
		}
		public float GetMoveDistance()
		{
			if(m_MoveParam == null)
			{
				return 0;
			}
			// Signed result: positive means the goal lies to the right.
			return m_MoveParam.m_Goal - m_RectTransform.localPosition.x;
		}
	}
}
