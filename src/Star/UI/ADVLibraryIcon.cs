/*
 * Displays an ADV library icon through ASyncImage. When the ID changes, Apply releases the
 * previous load, then either starts an async load for the new ID or clears the image for -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI{
    public class ADVLibraryIcon : ASyncImage {
        protected int m_AdvLibID = -1;

        public void Apply(int advLibID){
            // Calling again with the same ID does nothing.
            if (m_AdvLibID != advLibID){
                this.Apply();
                if (advLibID != -1){
                    m_SpriteHandler = GameSystem.Inst.SpriteMng.LoadAsyncADVLibraryIcon(advLibID);
                    m_Image.enabled = false;
                    m_Image.sprite = null;
                } else {
                    this.Destroy();
                }
                m_AdvLibID = advLibID;
            }
        }

        public override void Destroy(){
            base.Destroy();
            m_AdvLibID = -1;
        }
    }
}
