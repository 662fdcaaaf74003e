/*
 * A title board that sets its title text when a Text is assigned and shows or hides its whole
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Star.UI
{
    /// <summary>
    /// 共通ウィンドウの画像付きタイトルボード.
    /// </summary>
    public class HaveImageTitle : MonoBehaviour
    {
        [SerializeField]Text m_Title;
        [SerializeField]Image m_Line;
        
        public void Setup()
        {

        }

        public void SetTitle(string title)
        {
            // With no Text assigned, the title is ignored.
            if (m_Title != null)
            {
                m_Title.text = title;
            }
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }
    }
}
