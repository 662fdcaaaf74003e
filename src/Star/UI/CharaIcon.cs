/*
 * Displays a character icon through ASyncImage. Apply ignores an unchanged ID; otherwise it
 * releases the old load and then starts a new one, or clears the icon for -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI{
    public class CharaIcon : ASyncImage {
        protected int m_CharaID = -1;
        public void Apply(int charaID){
            if (m_CharaID != charaID){
                this.Apply();
                if (charaID != -1){
                    m_SpriteHandler = GameSystem.Inst.SpriteMng.LoadAsyncCharaIcon(charaID);
                    m_Image.enabled = false;
                    m_Image.sprite = null;
                } else {
                    // -1 means no icon; Destroy hides the Image and resets m_CharaID.
                    this.Destroy();
                }
                m_CharaID = charaID;
            }
        }

        public override void Destroy(){
            base.Destroy();
            m_CharaID = -1;
        }
    }
}
