/*
 * Recolors every Graphic under this object and toggles this GameObject's active state to reflect a
 * button's Default, Press or Disable state. Prepare caches the Graphics with their original
 * colors; for any preset other than None, it overwrites the color and render settings with fixed
 * values. ChangeState runs Prepare on first use, then applies the colors for the new state. The
 * decided flag set by SetDecide switches Default to the decided color and, together with
 * m_RenderDecideState, decides whether the object stays visible. Press also shows and plays
 * m_PressedAnim.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Star.UI{
    public class GraphForButton : MonoBehaviour {
        
        /// <summary>
        /// Preset colors, given as 0-255 components divided into Unity's 0-1 range.
        /// </summary>
        private static readonly Color BASE_COLOR = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
        private static readonly Color TEXT_COLOR = new Color(110.0f/255.0f, 65.0f/255.0f, 53.0f/255.0f);
        private static readonly Color DISABLE_COLOR = new Color(160.0f/255.0f, 160.0f/255.0f, 160.0f/255.0f);
        private static readonly Color DISABLE_TEXT_COLOR = new Color(50f/255.0f, 50f/255.0f, 50f/255.0f);
        private static readonly Color TOGGLE_DECIDED_COLOR = new Color(255f/255.0f, 155f/255.0f, 185f/255.0f);

        /// <summary>
        /// Whether the object stays active in the non-decided Default state.
        /// </summary>
        [SerializeField]
        private bool m_RenderDefault = true;
        private Graphic[] m_Graphics;
        /// <summary>
        /// Parallel to m_Graphics: index i holds the color graphic i had when Prepare ran, restored
        /// when the default color is not fixed.
        /// </summary>
        private Color[] m_DefaultColors;

        public enum ePreset {
            None,
            CommonButtonBase,
            CommonButtonText,
            CommonButtonShadow,
            Icon,
            ToggleButtonBase,
            ToggleButtonText,
            TabButtonText,
        }

        public enum eState {
            Default,
            Press,
            Disable,
        }

        [SerializeField]
        private ePreset m_Preset;

        /// <summary>
        /// Not serialized and only set by presets, so preset None keeps the cached original colors
        /// for Default.
        /// </summary>
        private bool m_FixDefaultColor;

        private Color m_FixedDefaultColor = Color.white;

        public void Prepare(){
            // Includes inactive children and this object's own Graphic; graphics added after
            // Prepare are not recolored.
            this.m_Graphics = GetComponentsInChildren<Graphic>(true);
            this.m_DefaultColors = new Color[this.m_Graphics.Length];
            for (int i = 0; i < this.m_Graphics.Length; i++){
                this.m_DefaultColors[i] = this.m_Graphics[i].color;
            }

            // Preset None matches no case, so the serialized settings are kept as they are.
            switch (this.m_Preset)
            {
                case ePreset.CommonButtonBase:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = true;
                    this.m_FixedDefaultColor = BASE_COLOR;
                    this.m_RenderPress = true;
                    this.m_PressColor = TEXT_COLOR;
                    this.m_RenderDisable = true;
                    this.m_DisableColor = DISABLE_COLOR;
                    this.m_DecidedColor = TEXT_COLOR;
                    break;
                case ePreset.CommonButtonText:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = true;
                    this.m_FixedDefaultColor = TEXT_COLOR;
                    this.m_RenderPress = true;
                    this.m_PressColor = TEXT_COLOR;
                    this.m_RenderDisable = true;
                    this.m_DisableColor = DISABLE_TEXT_COLOR;
                    this.m_DecidedColor = BASE_COLOR;
                    break;
                // This preset only shows in the non-decided Default state: Press, Disable and
                // decided Default all deactivate the object and leave the colors unchanged.
                case ePreset.CommonButtonShadow:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = false;
                    this.m_RenderPress = false;
                    this.m_RenderDisable = false;
                    break;
                case ePreset.Icon:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = false;
                    this.m_RenderPress = true;
                    this.m_PressColor = Color.gray;
                    this.m_RenderDisable = true;
                    this.m_DisableColor = Color.gray;
                    this.m_DecidedColor = BASE_COLOR;
                    break;
                case ePreset.ToggleButtonBase:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = true;
                    this.m_FixedDefaultColor = BASE_COLOR;
                    this.m_RenderPress = true;
                    this.m_PressColor = TOGGLE_DECIDED_COLOR;
                    this.m_RenderDisable = true;
                    this.m_DisableColor = DISABLE_TEXT_COLOR;
                    this.m_DecidedColor = TOGGLE_DECIDED_COLOR;
                    break;
                case ePreset.ToggleButtonText:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = true;
                    this.m_FixedDefaultColor = TEXT_COLOR;
                    this.m_RenderPress = true;
                    this.m_PressColor = BASE_COLOR;
                    this.m_RenderDisable = true;
                    this.m_DisableColor = DISABLE_TEXT_COLOR;
                    this.m_DecidedColor = BASE_COLOR;
                    break;
                case ePreset.TabButtonText:
                    this.m_RenderDefault = true;
                    this.m_FixDefaultColor = true;
                    this.m_FixedDefaultColor = TEXT_COLOR;
                    this.m_RenderPress = true;
                    this.m_PressColor = TEXT_COLOR;
                    this.m_RenderDisable = true;
                    this.m_DisableColor = DISABLE_TEXT_COLOR;
                    this.m_DecidedColor = TEXT_COLOR;
                    break;
            }

            // Starts hidden; only ChangeState(Press) shows and plays it, and OnDisable hides it
            // again.
            if (this.m_PressedAnim != null){
                this.m_PressedAnim.gameObject.SetActive(false);
            }

            m_IsDonePrepare = true;
            // Cached so ChangeState can toggle this object; deactivating it also runs OnDisable.
            m_GameObject = gameObject;
        }

        [SerializeField]
        private bool m_RenderPress = true;

        [SerializeField]
        private Color m_PressColor = BASE_COLOR;

        [SerializeField]
        private bool m_RenderDisable = true;

        [SerializeField]
        private Color m_DisableColor = Color.gray;

        [SerializeField]
        private Color m_DecidedColor = BASE_COLOR;

        public enum eDecideObjState {
            Each,
            DecideOnly,
            NotDecideOnly
        }

        [SerializeField]
        private eDecideObjState m_RenderDecideState;

        [SerializeField]
        private Animation m_PressedAnim;

        private bool m_IsDecide;
        
        private void Start () {
            // ChangeState may already have run Prepare, and a second run would cache the recolored
            // colors as the defaults.
            if (!m_IsDonePrepare){
                this.Prepare();
            }
        }

        private void OnDisable(){
            if (this.m_PressedAnim != null){
                this.m_PressedAnim.Stop();
                this.m_PressedAnim.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each is always shown, DecideOnly only while decided, and NotDecideOnly only while not
        /// decided.
        /// </summary>
        public bool CheckRenderDecide(){
            switch(m_RenderDecideState){
                    
                case eDecideObjState.Each:
                        return true;
                    case eDecideObjState.DecideOnly:
                        return m_IsDecide;
                    case eDecideObjState.NotDecideOnly:
                        return !m_IsDecide;
            }

            // Reached only for a value outside the enum.
            return false;
        }

        private eState m_CurrentState;
        public void SetDecide(bool flg){
            this.m_IsDecide = flg;
            // Re-applies the current state so colors and visibility follow the new flag at once.
            this.ChangeState(this.m_CurrentState);
        }
        
        private bool m_IsDonePrepare;
        public void ResetState(){
            this.ChangeState(this.m_CurrentState);
        }

        public void ChangeState(eState state){
            if (!m_IsDonePrepare){
                this.Prepare();
            }

            m_CurrentState = state;
            switch (state){
                case eState.Default:
                    // SetActive runs inside the loop with the same value each pass, so with no
                    // graphics the object's active state is left unchanged.
                    for(int i = 0; i < this.m_Graphics.Length; i++){
                        // A decided button in Default uses the press render flag and the decided
                        // color instead of the default settings.
                        if (m_IsDecide){
                            m_GameObject.SetActive(m_RenderPress && CheckRenderDecide());
                            if (m_RenderPress){
                                this.m_Graphics[i].color = m_DecidedColor;
                            }
                        } else {
                            m_GameObject.SetActive(m_RenderDefault && CheckRenderDecide());
                            if (m_FixDefaultColor){
                                this.m_Graphics[i].color = m_FixedDefaultColor;
                            } else {
                                this.m_Graphics[i].color = m_DefaultColors[i];
                            }
                        }
                    }
                    break;
                case eState.Press:
                    for(int i = 0; i < this.m_Graphics.Length; i++){
                        m_GameObject.SetActive(m_RenderPress && CheckRenderDecide());
                        if (m_RenderPress){
                            this.m_Graphics[i].color = m_PressColor;
                        }
                    }

                    // The animation's object is activated before Play because Prepare and
                    // OnDisable leave it inactive.
                    if (m_PressedAnim != null){
                        this.m_PressedAnim.gameObject.SetActive(true);
                        this.m_PressedAnim.Play();
                    }
                    break;
                case eState.Disable:
                    for(int i = 0; i < this.m_Graphics.Length; i++){
                        // When m_RenderDisable is false, the object is deactivated and the colors
                        // are left as they were.
                        m_GameObject.SetActive(m_RenderDisable && CheckRenderDecide());
                        if (m_RenderDisable){
                            this.m_Graphics[i].color = m_DisableColor;
                        }
                    }
                    break;
            }
        }

        
        
        #region Prop

        /// <summary>
        /// Assigned in Prepare; ChangeState relies on it, so Prepare must run first.
        /// </summary>
        private GameObject m_GameObject;

        #endregion
    }
}
