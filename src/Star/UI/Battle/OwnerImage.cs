/*
 * Shows the owner portrait, which slides in from the right and can be swiped further right to
 * start a member change. Setup must run before Update, since Update reads the handlers it builds.
 * Several images take turns as the current one, so SetSprite can bring a new sprite in from the
 * hidden position while the old image slides out. Update follows the touch while dragging and
 * otherwise tweens each image toward its rest or hidden position with iTween, whose completion
 * callback clears the moving flag.
 */
namespace Star.UI.Battle
{
    public class OwnerImage : UnityEngine.MonoBehaviour , UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
        /// <summary>
        /// Pairs an image with its RectTransform and a flag for a running iTween move, which keeps
        /// Update from restarting a move every frame.
        /// </summary>
        public class ImageHandler
        {
            public UnityEngine.UI.Image m_Image = null;
            public UnityEngine.RectTransform m_RectTransform = null;
            public bool m_IsMoving = false;
        }

        bool m_IsDisplay = true;
        bool m_IsDrag = false;

        UnityEngine.Vector3 m_StartPosition = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 m_HidePosition = UnityEngine.Vector3.zero;

        [UnityEngine.SerializeField] private UnityEngine.UI.CanvasScaler m_CanvasScaler = null;
        [UnityEngine.SerializeField] private BattleUI m_UI = null;

        [UnityEngine.SerializeField] private UnityEngine.UI.Image[] m_Images = null;
        private int m_CurrentIdx = 0;
        private ImageHandler[] m_Handlers;

        public bool IsDisplay {
            get { return m_IsDisplay;  }
        }
        private bool m_IsEnableInput = true;
        private const float EASE_SPEED = 1.0f;
        private const float FLICK_THRESHOLD = 32f;

        /// <summary>
        /// The hidden position lies this far right of the start position, which Setup sets to zero.
        /// </summary>
        const float HIDE_OFFSETX = 380f;

        public void Setup()
        {
            m_IsDisplay = false;
            m_IsDrag = false;
            m_StartPosition = UnityEngine.Vector3.zero;
            // The portrait starts out not displayed until Appear is called.
            m_HidePosition = m_StartPosition + new UnityEngine.Vector3(HIDE_OFFSETX, 0f);

            m_Handlers = new ImageHandler[m_Images.Length];
            for( int i = 0 ; i < m_Images.Length ; i++ )
            {
                m_Handlers[i] = new ImageHandler();
                m_Handlers[i].m_Image = m_Images[i];
                m_Handlers[i].m_RectTransform = m_Images[i].GetComponent<UnityEngine.RectTransform>();
                m_Handlers[i].m_IsMoving = false;
            }
        }
        public void Destroy()
        {
            for (int i = 0; i < m_Images.Length; ++i)
            {
                m_Images[i].sprite = null;
            }
        }

        void Update()
        {
            if (m_IsEnableInput == true)
            {
                if( m_IsDrag == true )
                {
                    // A drag is dropped as soon as the touch count is not exactly one, for example
                    // when a second finger lands.
                    if (InputTouch.Inst.GetAvailableTouchCnt() != 1)
                    {
                        m_IsDrag = false;
                    }
                }
            }

            for( int idx = 0 ; idx < m_Images.Length ; idx++ )
            {
                UnityEngine.Vector3 targetPos = m_HidePosition;

                if( idx == m_CurrentIdx ){
                    if( m_IsEnableInput == true 
                     && m_IsDrag == true 
                     && InputTouch.Inst.GetAvailableTouchCnt() > 0 
                      )
                    {
                        InputTouch.TOUCH_INFO info = InputTouch.Inst.GetInfo(0);

                        // Only rightward movement is applied. Screen pixels are scaled by
                        // m_DiffFromPrev.z and by the reference width over the screen width, so 10
                        // px with z 1, screen 1000 and reference 2000 gives 20 units.
                        if (info.m_DiffFromPrev.x > 0f)
                        {
                            // スワイプ中.
                            m_Handlers[idx].m_RectTransform.localPosition += new UnityEngine.Vector3(info.m_DiffFromPrev.x * info.m_DiffFromPrev.z / UnityEngine.Screen.width * m_CanvasScaler.referenceResolution.x, 0);
                            m_Handlers[idx].m_IsMoving = false;

                            // Past 32 units right of the start the swipe counts as a flick:
                            // BattleUI starts the member change, the image slides off in 0.1 s and
                            // is no longer displayed.
                            if( m_Handlers[idx].m_RectTransform.localPosition.x > m_StartPosition.x + FLICK_THRESHOLD )
                            {
                                m_UI.StartMemberChange();
                                MoveTo(m_Handlers[idx], m_HidePosition.x, 0.1f);
                                m_IsDisplay = false;
                            }
                        }
                        // Skips the tween step so the dragged image follows the finger.
                        continue;
                    }
                    else
                    {
                        // 手から離したら滑り込む.
                        if( m_IsDisplay )
                        {
                            targetPos = m_StartPosition;
                        }
                    }
                }

                // Unless a move is running, an image more than one unit from its target gets a 0.2
                // s tween; non-current images and a hidden current image head to the hidden
                // position, while a displayed current one returns to the start.
                if( m_Handlers[idx].m_IsMoving == false )
                {
                    if( UnityEngine.Mathf.Abs( m_Handlers[idx].m_RectTransform.localPosition.x - targetPos.x ) > 1f )
                    {
                        MoveTo( m_Handlers[idx], targetPos.x, 0.2f );
                    }
                }
            }
        }

        void MoveTo( ImageHandler handler, float x, float time )
        {
            // Stops any earlier tween on this image so moves do not stack; oncomplete names
            // OnCompleteMove, which iTween calls on this object with the handler when the move
            // ends.
            iTween.Stop(handler.m_RectTransform.gameObject);
            handler.m_IsMoving = true;

            System.Collections.Hashtable arguments = new System.Collections.Hashtable();
            arguments.Add("islocal", true);
            arguments.Add("x", x);
            arguments.Add("y", handler.m_RectTransform.localPosition.y);

            arguments.Add("time", time);
            arguments.Add("easeType", iTween.EaseType.easeOutQuad);
            arguments.Add("delay", 0.0f);

            arguments.Add("oncomplete", "OnCompleteMove");
            arguments.Add("oncompleteparams", handler);
            arguments.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(handler.m_RectTransform.gameObject, arguments);
        }
        private void OnCompleteMove(ImageHandler handler)
        {
            handler.m_IsMoving = false;
        }

        public void Appear()
        {
            m_IsDisplay = true;
            m_IsDrag = false;
        }

        public void Disappear()
        {
            m_IsDisplay = false;
            m_IsDrag = false;
            // Hiding also disables input, which clears any drag.
            SetEnableInput(false);
        }

        public void SetSprite(UnityEngine.Sprite sprite, bool isChangeOnOutOfScreen)
        {
            // A matching sprite is a no-op. Otherwise the current image's sprite is replaced, or
            // the index advances cyclically (with two images: 0, 1, 0) and the new image is
            // snapped to the hidden position, so Update slides it in while the previous one slides
            // out.
            if (m_Images[m_CurrentIdx].sprite == sprite)
            {
                return;
            }
            if (isChangeOnOutOfScreen == true)
            {
                m_CurrentIdx++;
                if (m_CurrentIdx >= m_Images.Length)
                {
                    m_CurrentIdx = 0;
                }
                m_Handlers[m_CurrentIdx].m_RectTransform.localPosition = m_HidePosition;
                m_Images[m_CurrentIdx].sprite = sprite;
            }
            else
            {
                m_Images[m_CurrentIdx].sprite = sprite;
            }
        }

        public void SetEnableInput(bool flag)
        {
            m_IsEnableInput = flag;
            if (flag == false)
            {
                m_IsDrag = false;
            }
        }

        public void SetEnableRender(bool flag)
        {
            gameObject.SetActive(flag);
        }

        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // A drag can start only while the portrait is displayed; lifting the pointer or
            // leaving the image ends it.
            if( !IsDisplay )
                return;
            m_IsDrag = true;
        }

        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            m_IsDrag = false;
        }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            m_IsDrag = false;
        }
    }
}
