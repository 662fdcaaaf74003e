/*
 * Holds one row of the upgrade-material scroll list: item id, name, owned count, count chosen for
 * use, and whether more may be added. UpgradeMaterialIcon reads it to draw the row and writes
 * UseNum as the player changes the count.
 */
namespace Star.UI.Edit
{
	//強化素材情報
	public class UpgradeMaterialData : ScrollItemData
	{
		//素材ID
		private int m_ItemID;
		//素材名前
		private string m_ItemName;
		//所持数
		private int m_HaveNum;
		//使用数
		private int m_UseNum;
		//追加可能か
		private bool m_IsEnableAdd;

		public int ItemID
		{
			get { return m_ItemID; }
			set { m_ItemID = value; }
		}

		public string ItemName
		{
			get { return m_ItemName; }
			set { m_ItemName = value; }
		}

		public int HaveNum
		{
			get { return m_HaveNum; }
			set { m_HaveNum = value; }
		}

		public int UseNum
		{
			get { return m_UseNum; }
			set { m_UseNum = value; }
		}

		public bool IsEnableAdd
		{
			get { return m_IsEnableAdd; }
			set { m_IsEnableAdd = value; }
		}

	}
}
