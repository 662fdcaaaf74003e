/*
 * Speech bubble that shows the given text when opened and hides itself when closed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
    public class TownCharaTweet : MonoBehaviour
    {
        [SerializeField] private Text m_Text;
        private RectTransform m_Transform;

        public void Open(string text)
        {
            m_Text.text = text;
            this.gameObject.SetActive(true);
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }
    }
}
