/*
 * Shows one damage label image: Apply picks the sprite for the given type and enables the image,
 * or disables the image for None without changing its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
    public class DamageDescript : MonoBehaviour
    {
        public enum eType
        {
            None,
            Critical,       //会心攻撃
            Resist,         //対象が与えるダメージを軽減した時
            Weak,           //対象が与えるダメージ増加時
            Recovery,       //蘇生
            Unhappy,        //幸せダメージ
            Poison,         //毒
        }

        [SerializeField] private Sprite m_SpriteCritical;
        [SerializeField] private Sprite m_SpriteResist;
        [SerializeField] private Sprite m_SpriteWeak;
        [SerializeField] private Sprite m_SpriteRecovery;
        [SerializeField] private Sprite m_SpriteUnhappy;
        [SerializeField] private Sprite m_SpritePoison;

        [SerializeField] private Image m_Image = null;

        public void Apply(eType type)
        {
            // The sprite stays assigned while the image is disabled, and the next non-None call
            // replaces it.
            if (type == eType.None) {
                m_Image.enabled = false;
                return;
            }
            m_Image.enabled = true;
            // A value with no case here, such as an out-of-range cast, leaves the image enabled
            // with whatever sprite it last had.
            switch (type) {
                case eType.Critical:
                    m_Image.sprite = m_SpriteCritical;
                    break;
                case eType.Resist:
                    m_Image.sprite = m_SpriteResist;
                    break;
                case eType.Weak:
                    m_Image.sprite = m_SpriteWeak;
                    break;
                case eType.Recovery:
                    m_Image.sprite = m_SpriteRecovery;
                    break;
                case eType.Unhappy:
                    m_Image.sprite = m_SpriteUnhappy;
                    break;

                case eType.Poison:
                    m_Image.sprite = m_SpritePoison;
                    break;
            }

        }
    }
}
