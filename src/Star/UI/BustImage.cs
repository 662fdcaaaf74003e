/*
 * Displays a character bust sprite through the ASyncImage polling. Apply chooses the regular or
 * full bust loader by eBustImageType and does no work when the same character ID is already
 * applied.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI{
    public class BustImage : ASyncImage {
        
        public enum eBustImageType{
            Chara,
            Full,
        }

        protected int m_CharaID = -1;
        public void Apply(int charaID, eBustImageType bustImageType = eBustImageType.Chara){
            // Only the ID is compared, so calling again with the same ID but a different bust type
            // keeps the sprite already loaded.
            if (m_CharaID != charaID){
                this.Apply();
                if (charaID != -1){
                    switch (bustImageType){
                        case eBustImageType.Chara:
                            m_SpriteHandler = GameSystem.Inst.SpriteMng.LoadAsyncBust(charaID);
                            break;
                        case eBustImageType.Full:
                            m_SpriteHandler = GameSystem.Inst.SpriteMng.LoadAsyncBustFull(charaID);
                            break;
                    }
                    m_Image.enabled = false;
                    m_Image.sprite = null;
                } else {
                    // For -1, Destroy clears the image and resets m_CharaID; the assignment below
                    // sets it to -1 again.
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
