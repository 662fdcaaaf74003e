/*
 * Implements a pointer-driven UI button that turns Unity pointer events into click and hold
 * callbacks and animates a body transform while pressed. The pointer handlers move a small state
 * machine between Wait, Press and Release. Update advances a press rate between 0 and 1 that
 * drives movement, scale, width extension and colour tint, and fires the hold callback once a
 * press lasts more than half a second of real time. ChangeButtonState pushes each state to
 * optional animation clips, GraphForButton children and SwapObj children. ApplyStandardColor
 * recomputes the tint and the disabled look whenever interactability or the decided flag changes,
 * and a CustomButtonGroup above the button feeds its parent input and interactable flags.
 */
namespace Star.UI {
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    /// <summary>
    /// ボタン
    /// </summary>
    [RequireComponent(typeof(InvisibleGraphic), typeof(ColorGroup))]
    public class CustomButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

        /// <summary>
        /// プリセット
        /// </summary>
        public enum ePreset {
            None	= 0,

            CommonButton,
            Button,
            Icon,
            Panel,
            Tab,
        }

        /// <summary>
        /// ボタンの状態
        /// </summary>
        private enum eButtonState {
            None	= 0,
            Wait,
            Press,
            Release,
            Decide,
        }

		public const float SCROLL_THRESHOLD	= 32.0f;

		[SerializeField]
        private bool m_Interactable			= true;
        /// <summary>
        /// Effective interactability is false when either this button's own flag or the parent flag
        /// set by a group is false. Both setters re-run ApplyStandardColor, so the tint, graphs and
        /// swap objects update at once.
        /// </summary>
        public bool Interactable {
			get{ return m_Interactable && this.m_InteractableParent; }
			set{ m_Interactable = value; this.ApplyStandardColor(); }
		}
        public bool InteractableParent {
            get{ return this.m_InteractableParent; }
            set{ this.m_InteractableParent = value; this.ApplyStandardColor(); }
        }
        private bool m_InteractableParent	= true;
        
        //ボタンにしたら非Interactableでも押せるボタン
        [SerializeField]
		private bool m_EnableInputOnNotInteractable				= false;
		/// <summary>
		/// Lets a non-interactable button still start a press and keep a hold running so the hold
		/// callback can fire. Without it, Update cancels the hold every frame.
		/// </summary>
		[SerializeField]
		private bool m_EnableInputHoldOnNotInteractable				= false;
        
        /// <summary>
        /// When false, ApplyStandardColor leaves the ColorGroup alone: no press tint and no gray
        /// when disabled.
        /// </summary>
        [SerializeField]
        private bool m_InteractableColorChange				= true;

		//InputBlock中でも入力を受け付ける
		[SerializeField]
		private bool m_EnableInputOnInputBlock				= false;

		/// <summary>
		/// 入力を受け付けるか
		/// </summary>
		public bool IsEnableInput {
			// Input is accepted only when both the group-controlled parent flag and the self flag
			// are true. The setter writes only the self flag, so a group can block input without
			// overwriting it.
			get { return this.m_IsEnableInputParent && this.m_IsEnableInputSelf; }
			set{ this.m_IsEnableInputSelf = value; }
		}
		private bool m_IsEnableInputSelf	= true;

		/// <summary>
		/// CustomButtonGroupから触って良い
		/// </summary>
		public bool IsEnableInputParent {
			get { return this.m_IsEnableInputParent; }
			set{ this.m_IsEnableInputParent = value; }
		}
		private bool m_IsEnableInputParent	= true;

        [SerializeField]
        private bool m_IsIgnoreGroup			= false;
        /// <summary>
        /// When true, CustomButtonGroup.Interactable skips this button, but the group's input flag
        /// still reaches it.
        /// </summary>
        public bool IgnoreGroup{
            get{ return this.m_IsIgnoreGroup; }
            set{ this.m_IsIgnoreGroup = value; }
        }

        /// <summary>
        /// The object that moves and scales while pressed. If left empty, Start looks for a direct
        /// child named body.
        /// </summary>
        [SerializeField]
        private RectTransform m_BodyRectTransform	= null;

        /// <summary>
        /// Press progress from 0 (at rest) to 1 (fully pressed). Update raises it while in Press
        /// and lowers it while in Release, and it is passed to the ColorGroup as the press tint
        /// weight.
        /// </summary>
        private float m_TransitRate				= 0.0f;

        private eButtonState m_CurrentButtonState	= eButtonState.Wait;

        /// <summary>
        /// ApplyPreset applies this once and overwrites the inspector settings below; None keeps
        /// them.
        /// </summary>
        [SerializeField]
        private ePreset m_Preset	= ePreset.None;
        private bool m_IsDoneApplyPreset	= false;

        /// <summary>
        /// Seconds for the press rate to travel from 0 to 1; zero or less makes the change instant.
        /// </summary>
        [SerializeField]
        private float m_TransitSec				= 0.0f;

        [SerializeField]
        private bool m_PlayMove					= false;
        [SerializeField]
		private Vector3 m_MoveVec				= new Vector3(0.0f, -10.0f, 0.0f);

        [SerializeField]
        private bool m_PlayScale				= false;
        [SerializeField]
        private Vector3 m_ScaleVec				= Vector3.one;

        /// <summary>
        /// Widens the body by about m_ExtendWidth units at full press, done through uniform scaling
        /// relative to the width read in Update.
        /// </summary>
        [SerializeField]
        private bool m_PlayExtend				= true;
        [SerializeField]
        private float m_ExtendWidth				= 5.0f;

        [SerializeField]
        private bool m_PlayAnim					= false;
        [SerializeField]
        private AnimationClip m_WaitAnim		= null;
        [SerializeField]
        private AnimationClip m_PressAnim		= null;
        [SerializeField]
        private AnimationClip m_ReleaseAnim		= null;
        [SerializeField]
        private AnimationClip m_DecideAnim		= null;

        [SerializeField]
        private bool m_PlayColorTint			= false;
        [SerializeField]
        private Color m_PressColor				= Color.gray;
        [SerializeField]
        private Color m_DecideColor				= new Color(0.7f, 0.6f, 0.5f, 1.0f);

        [SerializeField]
        private Material m_ColorTintMaterial	= null;


        [SerializeField]
        private bool m_PlaySwapObj				= false;
        /// <summary>
        /// Start fills this from all children, inactive ones included. ChangeButtonState only
        /// drives those whose nearest CustomButton ancestor is this one.
        /// </summary>
        private SwapObj[] m_SwapObjs			= null;


        /// <summary>
        /// The numeric values of this enum are passed to SwapObj.Swap as the target index.
        /// </summary>
        private enum eSwapObjState {
            Default,
            Press,
            NotInteractable,
            Decide,
        }


        private GraphForButton[] m_GraphForButtons	= null;


        [SerializeField]
        private bool m_PlaySEPress				= false;
        [SerializeField]
        private eSoundSeListDB m_PressSound		= eSoundSeListDB.UI_CRM_BTN_1;

        [SerializeField]
        private bool m_PlaySEClick				= false;
        [SerializeField]
        private eSoundSeListDB m_ClickSound		= eSoundSeListDB.UI_CRM_BTN_1;

        [SerializeField]
        private bool m_PlaySEHold				= false;
        [SerializeField]
        private eSoundSeListDB m_HoldSound		= eSoundSeListDB.UI_CRM_BTN_1;


        /// <summary>
        /// Cached on first access. RequireComponent adds a ColorGroup next to this component, so
        /// the lookup normally finds one.
        /// </summary>
        private ColorGroup m_ColorGroup			= null;
        public ColorGroup ColorGroup{
            get{
                if( m_ColorGroup != null ){
                    return m_ColorGroup;
                }
                m_ColorGroup = this.GetComponent<ColorGroup>();
                if( m_ColorGroup != null ){
                    return m_ColorGroup;
                }
                return m_ColorGroup;
            }
        }

        private Animation m_Animation		= null;


        [SerializeField]
        public UnityEvent m_OnClick			= null;

        [SerializeField]
		public UnityEvent m_OnHold			= null;

		/// <summary>
		/// m_IsHold is set on pointer down and cleared once a click or hold has fired. m_HoldCount
		/// adds up real time since the last ResetHold, measured from m_BeforeTime, so
		/// Time.timeScale does not affect it. The 0.5 s threshold separates a click from a hold.
		/// </summary>
		private bool m_IsHold				= false;
        private float m_HoldCount			= 0.0f;
        private float m_BeforeTime			= 0.0f;
        private const float m_HoldThreshold	= 0.5f;

        /// <summary>
        /// A decided button takes m_DecideColor instead of the press tint and may show a Decide
        /// swap object. The setter refreshes the display.
        /// </summary>
        private bool m_IsDecided			= false;
        public bool IsDecided {
            get { return m_IsDecided; }
            set {
                m_IsDecided = value;
                ApplyStandardColor();
            }
        }


        /// <summary>
        /// Rest pose of the body, captured in Start. Update returns to it and offsets from it. The
        /// width is captured later, in Update.
        /// </summary>
        private Vector3 m_DefaultLocalPosition;
        private Vector3 m_DefaultLocalScale;
        private float m_DefaultRectWidth;


        /// <summary>
        /// ApplyPreset runs first so its settings are in place. Children are collected before
        /// ApplyStandardColor so that graphs and swap objects get their first state.
        /// </summary>
        void Start() {
            ApplyPreset();

            m_SwapObjs		= this.GetComponentsInChildren<SwapObj>( true );
            m_GraphForButtons = this.GetComponentsInChildren<GraphForButton>( true );

            if( m_CurrentButtonState == eButtonState.None ){
                ChangeButtonState( eButtonState.Wait );
            }

            if( m_BodyRectTransform == null ){
                m_BodyRectTransform = this.GetComponent<RectTransform>().Find( "body" ) as RectTransform;
            }

            if( m_BodyRectTransform != null ){
                m_DefaultLocalPosition	= m_BodyRectTransform.localPosition;
                m_DefaultLocalScale		= m_BodyRectTransform.localScale;
            }

            this.ApplyStandardColor();
        }

        void Update() {
            // Any frame in which input is disabled, the button is non-interactable without hold
            // permission, or the input block is active without the override drops a pending hold
            // so it cannot fire.
            if( !this.IsEnableInput ||
                ( !this.Interactable && !m_EnableInputHoldOnNotInteractable ) ||
                ( !m_EnableInputOnInputBlock && GameSystem.Inst.InputBlock.IsBlockInput() ) )
			{
            	m_IsHold = false;
            }

            // The body width is read lazily and re-read each frame while it is still zero.
            // Extension stays off until a positive width is seen.
            if( m_BodyRectTransform != null && m_DefaultRectWidth == 0.0f ){
                m_DefaultRectWidth = m_BodyRectTransform.rect.width;
            }

            // Real elapsed time is added every frame, even with no hold pending; the ResetHold on
            // press restarts the count. Example: after a press and 0.6 s of frames, 0.6 > 0.5, so
            // ExecuteHold runs once and m_IsHold is cleared. That later makes OnPointerClick
            // return early and makes ForceRelease skip the click.
            m_HoldCount += (Time.realtimeSinceStartup - m_BeforeTime);
            m_BeforeTime = Time.realtimeSinceStartup;
            if( m_IsHold ){
                if( m_HoldCount > m_HoldThreshold ){
                    ExecuteHold();
                    m_IsHold = false;
                }
            }else{
                // With clip animation, Release returns to Wait once the release clip stops
                // playing, or at once if there is no Animation or no release clip.
                if( m_PlayAnim && m_CurrentButtonState == eButtonState.Release ){
                    if( m_Animation == null || m_ReleaseAnim == null || !m_Animation.IsPlaying( m_ReleaseAnim.name ) ){
                        if( m_Animation != null ){
                            m_Animation.Stop();
                        }
                        ChangeButtonState( eButtonState.Wait );
                    }
                }
            }

            if( m_PlayMove || m_PlayScale || m_PlayExtend || m_PlayColorTint ){
                if( m_CurrentButtonState == eButtonState.Press || m_CurrentButtonState == eButtonState.Release ){
                    float add = 0.0f;
                    // Rate step per frame. Example: m_TransitSec 0.2 at 60 fps gives 0.0167 * 5 ≈
                    // 0.083, so a full press takes about 12 frames.
                    if( m_TransitSec > 0.0f ){
                        add = Time.deltaTime * (1.0f / m_TransitSec);
                    }else{
                        add = 1.0f;
                    }

                    if( m_CurrentButtonState == eButtonState.Press ){
                        m_TransitRate += add;
                    }else if( m_CurrentButtonState == eButtonState.Release ){
                        m_TransitRate -= add;
                    }

                    // The rate is clamped to [0, 1]. Dropping below zero while releasing completes
                    // the release by returning to Wait.
                    if( m_TransitRate > 1.0f ){
                        m_TransitRate = 1.0f;
                    }else if( m_TransitRate < 0.0f ){
                        m_TransitRate = 0.0f;
                        if( m_CurrentButtonState == eButtonState.Release ){
                            ChangeButtonState( eButtonState.Wait );
                        }
                    }

                    if( m_PlayMove ){
                        // The offset grows linearly; with the default m_MoveVec the body sinks 10
                        // units at full press.
                        Vector3 pos = m_DefaultLocalPosition + m_MoveVec * m_TransitRate;
                        if( m_BodyRectTransform ){
                            m_BodyRectTransform.localPosition = pos;
                        }
                    }

                    if( (m_PlayScale || m_PlayExtend) ){
                        Vector3 scl = m_DefaultLocalScale;

                        if( m_PlayScale ){
                            // Linear blend from the rest scale to m_ScaleVec.
                            scl = m_DefaultLocalScale + (m_ScaleVec - m_DefaultLocalScale) * m_TransitRate;
                        }

                        if( m_PlayExtend && (m_DefaultRectWidth > 0.0f) ){
                            // Width extension as a relative scale factor. Example: width 100 and
                            // m_ExtendWidth 5 give ext 0.05, so at full press the scale is
                            // multiplied by 1.05, about 5 units wider. It applies to all three
                            // axes.
                            float ext = m_ExtendWidth / m_DefaultRectWidth;
                            scl *= (1.0f + ext * m_TransitRate);
                        }

                        if( m_BodyRectTransform ){
                            m_BodyRectTransform.localScale = scl;
                        }
                    }

                    if( m_PlayColorTint ){
                        ApplyStandardColor();
                    }
                }else{
                    // In Wait or Decide the body is snapped back to its rest pose every frame.
                    if( m_BodyRectTransform ){
                        m_BodyRectTransform.localPosition = m_DefaultLocalPosition;
                        m_BodyRectTransform.localScale = m_DefaultLocalScale;
                    }
                }
            }


            // Releases a press that is still active when InputTouch reports no available touches.
            if( m_CurrentButtonState == eButtonState.Press && InputTouch.Inst != null && InputTouch.Inst.GetAvailableTouchCnt() == 0 ){
                ChangeButtonState( eButtonState.Release );
            }
        }

        /// <summary>
        /// Fires the click or hold only if a press set m_IsHold and nothing has cleared it since.
        /// Unity sends pointer-up before click, so after an unmoving release OnPointerUp has
        /// already cleared m_IsHold and this method returns at that check; the click then comes
        /// from ForceRelease.
        /// </summary>
        public void OnPointerClick( PointerEventData eventData ){
			// Pointer ids above 0 are ignored, so in Unity's event system only mouse pointers and
			// the first touch get through.
			if( eventData.pointerId > 0 )
				return;

            if( !this.IsEnableInput ){
                return;
            }

            if( !m_EnableInputOnInputBlock && GameSystem.Inst.InputBlock.IsBlockInput() ) {
                return;
            }

            // Plays the NG sound for a click on a non-interactable button before deciding whether
            // to go on.
            if( !this.Interactable )
            {//押してしまったらはじく
                GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.SYS_NG );
            }

            if( !this.Interactable && !m_EnableInputOnNotInteractable ){
                return;
            }

            if( !m_IsHold ){
                return;
            }

            // A press held past 0.5 s is delivered here as a hold rather than a click.
            if( m_HoldCount > m_HoldThreshold ){
                ExecuteHold();
                m_IsHold = false;
            }else{
                ExecuteClick();
                m_IsHold = false;
            }

            ApplyStandardColor();
            if( m_CurrentButtonState == eButtonState.Press ){
                ChangeButtonState( eButtonState.Release );
                ResetHold();
            }
        }
        /// <summary>
        /// Starts a press: enters Press (which plays the press sound), restarts the hold timer and
        /// arms m_IsHold. A non-interactable button can still be pressed when either of its
        /// not-interactable flags is set.
        /// </summary>
        public void OnPointerDown( PointerEventData eventData ){
			if( eventData.pointerId > 0 )
				return;

            if( !this.IsEnableInput ){
                return;
            }

            if( !m_EnableInputOnInputBlock && GameSystem.Inst.InputBlock.IsBlockInput() ){
                return;
            }

            if( !this.Interactable && !m_EnableInputOnNotInteractable && !m_EnableInputHoldOnNotInteractable ){
                return;
            }

            ApplyStandardColor();
            ChangeButtonState( eButtonState.Press );

            // ResetHold clears m_IsHold, so it has to run before the hold is armed.
            ResetHold();
            m_IsHold = true;
        }
        public void OnPointerUp( PointerEventData eventData ){
			if( eventData.pointerId > 0 )
				return;

			// Only an unmoving release ends the press here. A release while moving is left to
			// OnPointerClick, OnPointerExit or the touch check in Update.
			if( !eventData.IsPointerMoving() )
			{
				if( m_CurrentButtonState == eButtonState.Press ){
					// If input was lost after the press began, the button is released without a
					// click. Otherwise ForceRelease decides between a click and nothing based on
					// the hold time.
					if( !this.IsEnableInput || ( !this.Interactable && !m_EnableInputOnNotInteractable ) || ( !m_EnableInputOnInputBlock && GameSystem.Inst.InputBlock.IsBlockInput() ) ){
						ApplyStandardColor();
						this.ChangeButtonState( eButtonState.Release );
					}else{
						this.ForceRelease();
					}
					m_IsHold = false;
				}
			}
        }

        /// <summary>
        /// Ends a press from outside or from OnPointerUp. It clicks only if the button is still
        /// pressed and the hold time is under 0.5 s, then always goes to Release. ExecuteClick may
        /// already have moved the state to Release through ForceEnableHold(false).
        /// </summary>
        public void ForceRelease() {
            ApplyStandardColor();
            if( m_CurrentButtonState == eButtonState.Press && m_HoldCount < m_HoldThreshold ){
                ExecuteClick();
                m_IsHold = false;
            }
            m_IsHold = false;
            this.ChangeButtonState( eButtonState.Release );
        }

        /// <summary>
        /// Pointer の 拾える範囲から出た場合、ボタン解除
        /// </summary>
        public void OnPointerExit( PointerEventData eventData ){
			if( eventData.pointerId > 0 )
				return;

            // Leaving the button while it is pressed cancels the press without a click or hold.
            if( m_CurrentButtonState == eButtonState.Press ){
                ApplyStandardColor();
                ChangeButtonState( eButtonState.Release );
                m_IsHold = false;
            }
        }

        /// <summary>
        /// Puts the button into or out of Press from code. Entering resets the hold timer and the
        /// press rate but leaves m_IsHold cleared, so Update never fires the hold callback on this
        /// path.
        /// </summary>
        public void ForceEnableHold( bool flg ) {
            if( !this.IsEnableInput || (!Interactable && !m_EnableInputHoldOnNotInteractable) ) {
                return;
            }

            if( flg ) {
                ChangeButtonState( eButtonState.Press );
                ResetHold();
                m_TransitRate = 0.0f;
            }else{
                if( m_CurrentButtonState == eButtonState.Press ) {
                    ChangeButtonState( eButtonState.Release );
                    ResetHold();
                }
            }
        }

        /// <summary>
        /// Restarts the timer on enable so that time spent disabled does not count toward a hold.
        /// </summary>
        void OnEnable() {
            this.ResetHold();
        }


        private void ResetHold() {
            m_IsHold = false;
            m_HoldCount = 0.0f;
            m_BeforeTime = Time.realtimeSinceStartup;
        }

        public void AddListerner(UnityAction onClickCallBack) {
            m_OnClick.AddListener(onClickCallBack);
        }

        public void RemoveListener(UnityAction onClickCallBack) {
            m_OnClick.RemoveListener(onClickCallBack);
        }

        /// <summary>
        /// Public entry that runs the click even without a pointer press. The click sound plays
        /// only while the button is interactable. Afterward, ForceEnableHold(false) releases a
        /// pressed button, unless input is disabled or the button is non-interactable without hold
        /// permission.
        /// </summary>
        public void ExecuteClick() {
            if( m_PlaySEClick ){
                if(Interactable){
                    GameSystem.Inst.SoundMng.PlaySE( m_ClickSound );
                }
            }

            if( m_OnClick != null ){
                m_OnClick.Invoke();
            }

            ForceEnableHold( false );
        }

        /// <summary>
        /// Invokes m_OnHold, then plays the hold sound if enabled; unlike the click sound, this
        /// ignores interactability.
        /// </summary>
        private void ExecuteHold() {
            if( m_OnHold != null ){
                m_OnHold.Invoke();
            }

            if( m_PlaySEHold ){
                GameSystem.Inst.SoundMng.PlaySE( m_HoldSound );
            }
        }


        /// <summary>
        /// Sets the state and pushes it to every configured display. ApplyStandardColor also calls
        /// this with the current state to refresh displays; the press sound does not repeat then,
        /// but the state's clip is crossfaded again.
        /// </summary>
        private void ChangeButtonState( eButtonState state ) {
            // The press sound plays once, on entering Press.
            if( m_CurrentButtonState != state && state == eButtonState.Press ){
                if( m_PlaySEPress ){
                    GameSystem.Inst.SoundMng.PlaySE( m_PressSound );
                }
            }

            m_CurrentButtonState = state;

            if( m_PlayAnim ){
                AnimationClip clip = null;
                switch( state ){
                case eButtonState.Wait:		clip = m_WaitAnim;		break;
                case eButtonState.Press:
                    clip = m_PressAnim;
                    break;
                case eButtonState.Release:	clip = m_ReleaseAnim;	break;
                case eButtonState.Decide:	clip = m_DecideAnim; break;
                }
                this.PlayAnim( clip );
            }


            if( m_GraphForButtons != null && m_GraphForButtons.Length > 0 ){
                GraphForButton.eState graphState = GraphForButton.eState.Default;
                // Uses the combined Interactable, so a button disabled by its group also shows
                // the Disable state.
                if( !this.Interactable ){
                    graphState = GraphForButton.eState.Disable;
                }else if( state == eButtonState.Press ){
                    graphState = GraphForButton.eState.Press;
                }

                for( int i=0; i<m_GraphForButtons.Length; i++ ){
                    m_GraphForButtons[i].ChangeState( graphState );
                }
            }


            if( m_PlaySwapObj ){
                // Priority order: NotInteractable, then Press, then Decide, otherwise Default.
                eSwapObjState swapState = eSwapObjState.Default;
                if( !this.Interactable ){
                    swapState = eSwapObjState.NotInteractable;
                }else if( m_CurrentButtonState == eButtonState.Press ){
                    swapState = eSwapObjState.Press;
                }else if( m_IsDecided ){
                    swapState = eSwapObjState.Decide;
                }

                if( m_SwapObjs != null && m_SwapObjs.Length > 0 ){
                    for( int i=0; i<m_SwapObjs.Length; i++ ){
                        if( m_SwapObjs[i].IgnoreCustomButton ){
                            continue;
                        }

                        // Walks up from the SwapObj to its nearest CustomButton, counting its own
                        // object. These were found under this button, so the walk reaches this
                        // button at the latest, and objects owned by a nested button are skipped.
                        Transform parent = m_SwapObjs[i].GetComponent<Transform>();
                        while( parent != null ){
                            if( parent.GetComponent<CustomButton>() != null ){
                                break;
                            }
                            parent = parent.parent;
                        }

                        if( parent.GetComponent<CustomButton>() != this ){
                            continue;
                        }

                        // The enum value is the target index. Example: a SwapObj with three
                        // targets in the Decide state gives 3 < 3 false, so it falls back to index
                        // 2.
                        if( (int)swapState < m_SwapObjs[i].GetTargetObjNum() ){
                            m_SwapObjs[i].Swap( (int)swapState );
                        }else if( swapState == eSwapObjState.Decide ){
							m_SwapObjs[i].Swap(2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds or adds the Animation component on first use and registers the four clips under
        /// their own names, which CrossFade and the IsPlaying check in Update rely on. A null clip
        /// resets the body position instead.
        /// </summary>
        private void PlayAnim( AnimationClip clip ) {
            if( m_Animation == null ){
                m_Animation = GetComponent<Animation>();
                if( m_Animation == null ){
                    m_Animation = this.gameObject.AddComponent<Animation>();
                    if( m_Animation == null ){
                        return;
                    }
                }

                if( m_WaitAnim != null ){
                    m_Animation.AddClip( m_WaitAnim, m_WaitAnim.name );
                }
                if( m_PressAnim != null ){
                    m_Animation.AddClip( m_PressAnim, m_PressAnim.name );
                }
                if( m_ReleaseAnim != null ){
                    m_Animation.AddClip( m_ReleaseAnim, m_ReleaseAnim.name );
                }
                if( m_DecideAnim != null ){
                    m_Animation.AddClip( m_DecideAnim, m_DecideAnim.name );
                }
            }

            m_Animation.playAutomatically = false;
            if( clip != null ){
                m_Animation.CrossFade( clip.name, 0.2f );
            }else if( m_BodyRectTransform != null ){
                m_BodyRectTransform.localPosition = m_DefaultLocalPosition;
            }
        }

        private void ApplyPreset(){
            if( m_IsDoneApplyPreset ){
                return;
            }
            // The flag is set before the switch because the Interactable assignment at the end
            // calls ApplyStandardColor, which calls back into this method; the early return stops
            // that loop.
            m_IsDoneApplyPreset = true;

            // CommonButton, Button, Icon and Panel set the same values. Tab uses a different
            // decide colour, turns swap objects off, and keeps the serialized m_ExtendWidth and
            // the current m_DecideColorChange.
            switch( m_Preset ){
            case ePreset.None:	// 設定を変更しない
                break;
            case ePreset.CommonButton:
                m_TransitSec = 0.2f;

                m_PlayMove = false;

                m_PlayScale = false;

                m_PlayExtend = false;
                m_ExtendWidth = 0.0f;

                m_PlayAnim = false;

                m_PlayColorTint = true;
                m_PressColor = new Color( 0.75f, 0.75f, 0.75f );
                m_DecideColor = new Color( 1.0f, 0.7f, 0.4f );
                m_ColorTintMaterial = null;

                m_PlaySwapObj = true;

                m_DecideColorChange = false;
                break;
            case ePreset.Button:
                m_TransitSec = 0.2f;

                m_PlayMove = false;

                m_PlayScale = false;

                m_PlayExtend = false;
                m_ExtendWidth = 0.0f;

                m_PlayAnim = false;

                m_PlayColorTint = true;
                m_PressColor = new Color( 0.75f, 0.75f, 0.75f );
                m_DecideColor = new Color( 1.0f, 0.7f, 0.4f );
                m_ColorTintMaterial = null;

                m_PlaySwapObj = true;

                m_DecideColorChange = false;
                break;
            case ePreset.Icon:
                m_TransitSec = 0.2f;

                m_PlayMove = false;

                m_PlayScale = false;

                m_PlayExtend = false;
                m_ExtendWidth = 0.0f;

                m_PlayAnim = false;

                m_PlayColorTint = true;
                m_PressColor = new Color( 0.75f, 0.75f, 0.75f );
                m_DecideColor = new Color( 1.0f, 0.7f, 0.4f );
                m_ColorTintMaterial = null;

                m_PlaySwapObj = true;

                m_DecideColorChange = false;
                break;
            case ePreset.Panel:
                m_TransitSec = 0.2f;

                m_PlayMove = false;

                m_PlayScale = false;

                m_PlayExtend = false;
                m_ExtendWidth = 0.0f;

                m_PlayAnim = false;

                m_PlayColorTint = true;
                m_PressColor = new Color( 0.75f, 0.75f, 0.75f );
                m_DecideColor = new Color( 1.0f, 0.7f, 0.4f );
                m_ColorTintMaterial = null;

                m_PlaySwapObj = true;

                m_DecideColorChange = false;
                break;
            case ePreset.Tab:
                m_TransitSec = 0.2f;

                m_PlayMove = false;

                m_PlayScale = false;

                m_PlayExtend = false;

                m_PlayAnim = false;

                m_PlayColorTint = true;
                m_ColorTintMaterial = null;
                m_PressColor = new Color( 0.75f, 0.75f, 0.75f );
                m_DecideColor = new Color( 0.7f, 1.0f, 0.4f );

                m_PlaySwapObj = false;
                break;
            default:
                break;
            }

            this.Interactable = m_Interactable;
        }

        /// <summary>
        /// Not serialized. It starts true, and only the presets other than None and Tab set it to
        /// false, which turns the decided colour off for them.
        /// </summary>
        private bool m_DecideColorChange = true;

        /// <summary>
        /// Recomputes the button's look: the ColorGroup tint, the GraphForButton decide and disable
        /// flags, the current state's displays, then gray for a non-interactable button. It is
        /// called from Start, from the pointer handlers, on each frame of a tinted press
        /// transition, and whenever interactability or the decided flag changes.
        /// </summary>
        private void ApplyStandardColor() {
            ApplyPreset();

            if( this.Interactable && this.ColorGroup != null && m_InteractableColorChange ){
                if( m_IsDecided && m_DecideColorChange ){
                    if( this.ColorGroup != null ){
                        if( m_ColorTintMaterial == null ){
                            this.ColorGroup.ChangeColor( m_DecideColor, ColorGroup.eColorBlendMode.Mul );
                        }else{
                            this.ColorGroup.ChangeColor( m_DecideColor, m_ColorTintMaterial, ColorGroup.eColorBlendMode.Set );
                        }
                        m_TransitRate = 0.0f;
					}
                }else{
                    if( this.ColorGroup != null && m_PlayColorTint ){
                        if( m_ColorTintMaterial == null ){
                            // Passes m_TransitRate as the last argument, which ties the press tint
                            // to press progress.
                            this.ColorGroup.ChangeColor( m_PressColor, ColorGroup.eColorBlendMode.Mul, m_TransitRate );
                        }else{
                            this.ColorGroup.ChangeColor( m_PressColor, m_ColorTintMaterial, ColorGroup.eColorBlendMode.Set, m_TransitRate );
                        }
					}
                }
            }

            if( m_GraphForButtons != null ){
                for( int i=0; i<m_GraphForButtons.Length; i++ ){
                    m_GraphForButtons[i].SetDecide( m_IsDecided );
                    if( !this.Interactable ){
                        m_GraphForButtons[i].ChangeState( GraphForButton.eState.Disable );
                    }else{
                        // Reset to Default here; the ChangeButtonState call below sets Press again
                        // if the button is pressed.
                        m_GraphForButtons[i].ChangeState( GraphForButton.eState.Default );
                    }
                }
            }

            this.ChangeButtonState( m_CurrentButtonState );

            // Graying runs last, so for a non-interactable button it comes after any colour set
            // above.
            if( !this.Interactable && this.ColorGroup != null && m_InteractableColorChange ){
                this.ColorGroup.ChangeColor( Color.gray, null, ColorGroup.eColorBlendMode.Mul );
            }
        }
    }
}
