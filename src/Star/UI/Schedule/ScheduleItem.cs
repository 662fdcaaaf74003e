/*
 * Draws one block on the schedule timeline. SetSchedule sets the block's width to the given
 * length, keeps its height, and applies the sprite and name. Names of up to 4 characters use font
 * size 30, and longer ones use 25; for example, a 5-character name gets 25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Schedule
{
    public class ScheduleItem : MonoBehaviour
    {
        [SerializeField]
        private Image m_BaseImage = null;

        [SerializeField]
        private Text m_NameText = null;

        private RectTransform m_Rect = null;

        public RectTransform RectTransform
        {
            get
            {
                // The component is fetched on first use and cached, so repeated layout calls skip
                // the lookup.
                if (m_Rect == null)
                {
                    m_Rect = GetComponent<RectTransform>();
                }
                return m_Rect;

            }
        }

        GameObject m_GameObject = null;
        public GameObject GameObject
        {
            get
            {
                if (m_GameObject == null)
                {
                    m_GameObject = gameObject;
                }
                return m_GameObject;

            }
        }

        public void SetSchedule(string scheduleName, Sprite baseSprite, float length)
        {
            RectTransform.sizeDelta = new Vector2(length, RectTransform.sizeDelta.y);
            m_BaseImage.sprite = baseSprite;
            m_NameText.text = scheduleName;

            //文字数が多いときは縮小する
            if (scheduleName.Length <= 4)
            {
                // The size is only assigned when it differs from the current value, so an
                // unchanged name length writes nothing.
                if (m_NameText.fontSize != 30)
                {
                    m_NameText.fontSize = 30;
                }
            }
            else
            {
                if (m_NameText.fontSize != 25)
                {
                    m_NameText.fontSize = 25;
                }
            }
        }
    }
}
