/*
 * Scroll row for the purchase history. MenuPurchaseItemData copies the name, date and price out of
 * a PurchaseLog, and MenuPurchaseItem writes them to its three labels.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Star.UI.Menu
{
    public class MenuPurchaseItem : ScrollItemIcon
    {
        public Text m_Date;
        public Text m_ProductName;
        public Text m_Price;

        public void Apply()
        {
            ApplyData();
        }
        /// <summary>
        /// データ適用処理.
        /// </summary>
        protected override void ApplyData()
        {
            // The cast throws InvalidCastException if the row holds any other kind of
            // ScrollItemData. The date is written as zero-padded year/month/day separated by
            // slashes, and the price goes through the gem formatter.
            MenuPurchaseItemData data = (MenuPurchaseItemData)m_Data;
            m_Date.text = data.m_Date.ToString("yyyy/MM/dd");
            m_ProductName.text = data.m_ProductName;
            m_Price.text = UIUtility.GemValueToString(data.m_Price,true);
        }
    }
    public class MenuPurchaseItemData : ScrollItemData
    {
        public System.DateTime m_Date;
        public long m_Price;
        public string m_ProductName;

        public MenuPurchaseItemData(StoreManager.PurchaseLog data)
        {
            m_Date = data.m_Date;
            m_Price = data.m_Price;
            m_ProductName = data.m_Name;
        }
    }
}
