using System;
using APIData;
using APIData.Response;

namespace Star.UI.Present
{
	// クラス定義
	public class PresentScrollItemData : ScrollItemData
	{

		// サーバから来るプレゼント管理インデックスID
		public long m_PresentMngID;

		// プレゼントの種類
		public ePresentType m_Type;
		
		/// <summary>
		/// アイテムのID
		/// </summary>
		public int m_ID;
		
		/// <summary>
		/// プレゼント名
		/// </summary>
		public string m_Name;

		/// <summary>
		/// プレゼントの文言
		/// </summary>
		public string m_Descript;
		
		/// <summary>
		/// 取得期限有無
		/// </summary>
		public Boolean m_IsExistDeadline;
		
		/// <summary>
		/// 取得期限
		/// </summary>
		public DateTime m_DeadLine;
		
		/// <summary>
		/// 受領日
		/// </summary>
		public DateTime m_ReceivedAt;
		
		/// <summary>
		/// プレゼント配布日
		/// </summary>
		public DateTime m_CreatedAt;
		
		/// <summary>
		/// 履歴かどうか
		/// </summary>
		public Boolean m_IsHistroy;
        
		// クリックを監視する
		public Action<long> m_OnClick;

		//コンストラクタ
        public PresentScrollItemData(long presentMngID,ePresentType type,int id,string name, string descript ,bool isHistory, bool isExistDeadline,DateTime deadLine,DateTime receivedAt,DateTime createdAt)
		{
			// The constructor leaves m_OnClick null; it must be set before a claim, or
			// ExecuteGetPresent throws.
			m_PresentMngID = presentMngID;
			m_Type = type;
			m_ID = id;
			m_Name = name;
			m_Descript = descript;
			m_IsExistDeadline = isExistDeadline;
			m_DeadLine = deadLine;
			m_ReceivedAt = receivedAt;
			m_CreatedAt = createdAt;
			m_IsHistroy = isHistory;
        }

		/// <summary>
		/// アイテムの選択
		/// </summary>
		public void ExecuteGetPresent()
		{
			// Passes the server management ID, not the item ID, to the claim handler.
			m_OnClick(m_PresentMngID);
		}
	}
}
