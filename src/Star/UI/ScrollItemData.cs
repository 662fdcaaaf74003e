namespace Star.UI {
    /// <summary>
    /// スクロールアイテムに渡すデータクラス
    /// これを継承したデータクラスを派生させて使う
    /// </summary>
    public abstract class ScrollItemData {

        /// <summary>
        /// Only the last icon that was set is kept, so a refresh reaches only the icon that most
        /// recently showed this data.
        /// </summary>
        private ScrollItemIcon m_Icon;

        /// <summary>
        /// アイコンインスタンスのセッタ
        /// </summary>
        /// <param name="icon">生成されたアイコンインスタンス</param>
        public void SetIcon(ScrollItemIcon icon) {
            m_Icon = icon;
        }
        /// <summary>
        /// アイコンにデータを再適用
        /// 表示を更新したい場合に呼んで
        /// </summary>
        public void RefreshItem() {
            // Before any icon has been set, a refresh does nothing.
            if (m_Icon != null) {
                m_Icon.Refresh();
            }
        }

        /// <summary>
        /// Itemのボタンがクリックされた時に呼ばれる通知
        /// </summary>
        public virtual void OnClickItemCallBack() {
        }
    }
}
