/*
 * Fills an item detail panel with an icon from the cloned variable icon, a name and a detail text,
 * for gems, gold, points or a database item. Gems, gold and points use fixed labels, while items
 * read their name and detail text from the item list database.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// アイテム詳細表示
	/// </summary>
	public class ItemDetailDisplay : MonoBehaviour
	{
		[SerializeField] private PrefabCloner m_VariableIconCloner = null;
		[SerializeField] private Text m_NameText = null;
		[SerializeField] private Text m_DetailText = null;
		
		public void ApplyGem(int num=-1)
		{
			var	icon = m_VariableIconCloner.GetInst<VariableIconWithFrame>();
			icon.ApplyGem();

			StringBuilder strbld = new StringBuilder();
			strbld.Append("星彩石");
			// A count is appended only when it is positive. The default -1 and 0 show the bare
			// name, while 3 shows the name followed by x3.
			if(0<num)
			{
				strbld.Append("x");
				strbld.Append(num);
			}

			m_NameText.text = strbld.ToString();
			m_DetailText.text = "いし";			
		}

		public void ApplyGold(int num=-1)
		{
			var	icon = m_VariableIconCloner.GetInst<VariableIconWithFrame>();
			icon.ApplyGold();
			
			StringBuilder strbld = new StringBuilder();
			strbld.Append("おかね");
			if(0<num)
			{
				strbld.Append("x");
				strbld.Append(num);
			}
			
			m_NameText.text = strbld.ToString();
			m_DetailText.text = "おかね";
		}

		public void ApplyDorrivik(int num=-1)
		{
			var	icon = m_VariableIconCloner.GetInst<VariableIconWithFrame>();
			icon.ApplyDorrivik();
			
			StringBuilder strbld = new StringBuilder();
			strbld.Append("きららポイント");
			if(0<num)
			{
				strbld.Append("x");
				strbld.Append(num);
			}
			
			m_NameText.text = strbld.ToString();
			m_DetailText.text = "きららぽいんと";
		}

		public void ApplyItem(int itemID, int num=-1)
		{
			ItemListDB_Param param = ItemListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB, itemID);

			var	icon = m_VariableIconCloner.GetInst<VariableIconWithFrame>();
			icon.ApplyItem(itemID);

			StringBuilder strbld = new StringBuilder();
			strbld.Append(param.m_Name);
			// Items append a count only above 1. A num of 1 shows the bare item name, whereas the
			// other Apply methods would show x1.
			if(1<num)
			{
				strbld.Append("x");
				strbld.Append(num);
			}

			m_NameText.text = strbld.ToString();
			m_DetailText.text = param.m_DetailText;
		}
	}
}
