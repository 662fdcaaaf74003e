/*
 * Shows a sprite on the sibling Image once an asynchronous load completes. Subclasses call Apply
 * to release any previous load, store a new SpriteHandler and hide the Image. LateUpdate then
 * polls that handler each frame: it assigns the sprite when the handler becomes available and
 * clears it if the handler stops being available. Destroy hides the Image, unloads the handler
 * through the sprite manager when the game system is available, and resets the applied flag.
 * OnDestroy also runs Destroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI{
    public class ASyncImage : MonoBehaviour {
        protected RectTransform m_RectTransform;
        public RectTransform RectTransform{
            get{
                return this.m_RectTransform;
            }
        }

        protected Image m_Image;
        public Image Image{
            get{
                return this.m_Image;
            }
        }

        protected SpriteHandler m_SpriteHandler;

        /// <summary>
        /// Set by Apply and cleared by Destroy. Apply uses it to decide whether a previous load
        /// must be released first, and Start uses it to decide whether to hide the Image.
        /// </summary>
        protected bool m_IsDoneApply;

        public virtual void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_Image = GetComponent<Image>();
        }

        // Use this for initialization
        public virtual void Start () {
            if (m_RectTransform == null)
                m_RectTransform = GetComponent<RectTransform>();

            if (m_Image == null)
                m_Image = GetComponent<Image>();

            // Keeps the Image hidden until a load has been applied.
            if (!m_IsDoneApply && m_Image != null) {
                m_Image.enabled = false;
            }
        }

        public virtual void LateUpdate(){
            // Only fires while no sprite is assigned, so the loaded sprite is copied once per load
            // rather than every frame.
            if (m_Image.sprite == null && m_SpriteHandler != null && m_SpriteHandler.IsAvailable()){
                this.ApplyLoadedSprite();
            } else if (m_Image.enabled && m_SpriteHandler != null && !(m_SpriteHandler.IsAvailable())){
                this.ReleaseSprite();
            }
        }

        protected virtual void ApplyLoadedSprite(){
            m_Image.sprite = m_SpriteHandler.Obj;
            m_Image.enabled = true;
        }
        
		protected virtual void ReleaseSprite(){
			m_Image.sprite = null;
            m_Image.enabled = false;
		}

        private void OnDestroy()
        {
            this.Destroy();
        }

        public Sprite GetSprite(){
            if (this.IsDoneLoad()){
                return this.m_SpriteHandler.Obj;
            }
            return null;
        }

        public virtual bool IsDoneLoad() {
            if (m_SpriteHandler == null) return false;
            return this.m_SpriteHandler.IsAvailable();
        }

        public virtual SpriteHandler GetSpriteHandler() {
            return this.m_SpriteHandler;
        }

        /// <summary>
        /// Subclasses call this before starting a new load so that any earlier handler is unloaded
        /// first.
        /// </summary>
        protected virtual void Apply(){
            if (this.m_Image == null){
                this.m_Image = this.GetComponent<Image>();
            }
            if (this.m_IsDoneApply){
                this.Destroy();
            }
            this.m_IsDoneApply = true;
        }

        public virtual void Destroy(){
            if (m_Image != null){
                m_Image.enabled = false;
                m_Image.sprite = null;
            }
            // Unloading is skipped when the game system is missing or unavailable, but the handler
            // reference is still dropped below.
            if (m_SpriteHandler != null && GameSystem.Inst != null && GameSystem.Inst.IsAvailable()){
                GameSystem.Inst.SpriteMng.Unload(m_SpriteHandler);
            }
            m_SpriteHandler = null;
            m_IsDoneApply = false;
        }
    }
}
