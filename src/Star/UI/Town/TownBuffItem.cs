/*
 * Fills one row of the town buff window: the title always, and the value only when the row has a
 * value text field, so heading rows can leave it out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
    /// <summary>
    /// タウンバフウインドウの項目
    /// </summary>
    public class TownBuffItem : MonoBehaviour
    {
        [SerializeField] private Text m_TitleTextObj;
        [SerializeField] private Text m_ValueTextObj;

        public void Apply(string title, string value = null)
        {
            m_TitleTextObj.text = title;
            if (m_ValueTextObj != null)
            {
                m_ValueTextObj.text = value;
            }
        }
    }
}
