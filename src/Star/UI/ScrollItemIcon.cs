/*
 * Base view for one entry in a scrolling list, bound to a ScrollItemData. SetItemData stores the
 * data, registers this icon on it so data.RefreshItem can redraw through Refresh and ApplyData,
 * then applies the data. Subclasses override ApplyData to draw their own fields. Clicks run the
 * data's OnClickItemCallBack and then OnClickIcon; holds raise OnHoldIcon. Each is gated by its
 * enable flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// スクロールするアイテム表示の基底クラス
    /// アイテム1つの表示はこれを継承する
    /// </summary>
    public class ScrollItemIcon : MonoBehaviour
    {
        /// <summary>
        /// UI要素に渡すデータ
        /// </summary>
        protected ScrollItemData m_Data;

        protected GameObject m_GameObject;
        protected RectTransform m_RectTransform;

        protected bool m_IsEnableClick = true;
        protected bool m_IsEnableHold = true;
        protected bool m_IsDark;
        protected ScrollViewBase m_Scroll;

        /// <summary>
        /// The property caches gameObject on first access.
        /// </summary>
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

        /// <summary>
        /// Cached on first access. If there is no RectTransform, it stays null and the lookup
        /// repeats on every access.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }
        private CustomButton m_Button;

        /// <summary>
        /// スクロールビューのセッタ
        /// </summary>
        public ScrollViewBase Scroll {
            set { m_Scroll = value; }
        }

        /// <summary>
        /// This is a public field, not an event, so outside code can replace or null it. OnHoldIcon
        /// only accepts += and -=.
        /// </summary>
        public System.Action<ScrollItemIcon> OnClickIcon;
        public event System.Action<ScrollItemIcon> OnHoldIcon;

        protected virtual void Awake()
        {

        }

        /// <summary>
        /// アイコン1つにデータを設定
        /// </summary>
        /// <param name="data">表示データ</param>
        public void SetItemData(ScrollItemData data)
        {
            // data must not be null, because the next line calls SetIcon on it.
            m_Data = data;
            // データにIconオブジェクトを設定 表示のRefreshに使う。
            data.SetIcon(this);

            this.ApplyData();
        }

        /// <summary>
        /// 持っているItemDataを返す
        /// </summary>
        /// <returns>持っているItemData</returns>
        public ScrollItemData GetItemData()
        {
            return m_Data;
        }

        /// <summary>
        /// アイコンにデータを反映
        /// </summary>
        protected virtual void ApplyData()
        {
            // The button is looked up lazily; if none is found, the lookup repeats on each apply.
            if(m_Button == null)
            {
                m_Button = GetComponent<CustomButton>();
            }

            if(m_Button != null)
            {
                // A dark icon gets a non-interactable button. Nothing in this class sets m_IsDark,
                // so only subclasses change it.
                m_Button.Interactable = !m_IsDark;
            }
        }

        /// <summary>
        /// クリック時の通知
        /// </summary>
        public void OnClickCallBack()
        {
            // The data's own callback runs before OnClickIcon listeners.
            if(!m_IsEnableClick){ return; }

            if (m_Data != null)
            {
                m_Data.OnClickItemCallBack();
            }
            Action_Ext.Call(OnClickIcon, this);
        }

        /// <summary>
        /// 長押し中の通知
        /// </summary>
        public void OnHoldCallBack()
        {
            if(!m_IsEnableHold) { return; }

            Action_Ext.Call(OnHoldIcon, this);
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        public virtual void Destroy()
        {

        }

        /// <summary>
        /// 再セットアップして見た目を変えたい時に呼ぶ
        /// </summary>
        public virtual void Refresh()
        {
            ApplyData();
        }
    }
}
