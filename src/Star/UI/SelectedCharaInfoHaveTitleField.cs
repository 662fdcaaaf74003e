/*
 * Base panel for a titled info field: it holds an optional HaveImageTitle and passes title text
 * and visibility to it. Setup and Destroy are empty virtual hooks for subclasses such as
 * SelectedCharaInfoHaveTitleTextField, which adds body text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// キャラ選択時に出す情報画面用のタイトルを持つ汎用情報クラス.
    /// </summary>
    public class SelectedCharaInfoHaveTitleField : MonoBehaviour
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        [SerializeField]
        private HaveImageTitle m_title;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        /// <summary>
        /// セットアップ.
        /// </summary>
        public virtual void Setup() { }

        /// <summary>
        /// 破棄.
        /// </summary>
        public virtual void Destroy() { }

        /// <summary>
        /// タイトルを設定.
        /// </summary>
        /// <param name="title">新しいタイトル.</param>
        public void SetTitle(string title)
        {
            // A null title reference makes both setters no-ops, so fields without a title image
            // can still use this class.
            if (m_title != null)
            {
                m_title.SetTitle(title);
            }
        }

        /// <summary>
        /// タイトル領域のアクティブ設定.
        /// </summary>
        /// <param name="active">アクティブ状態.</param>
        public void SetTitleActive(bool active)
        {
            if (m_title != null)
            {
                m_title.SetActive(active);
            }
        }
    }
}
