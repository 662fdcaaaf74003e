/*
 * Setup hides every slot. Apply then shows one slot per listed material, with its icon and the
 * held and needed counts taken from user data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
	/// <summary>
	/// 武器作成レシピの素材一覧. 素材ごとにアイコンと 所持数/必要数 を出す.
	/// </summary>
	public class RecipeMaterials : MonoBehaviour
	{
		[SerializeField]
		private ItemIconWithFrame[] m_ItemIcons;

		/// <summary>m_ItemIconsと同じ並び</summary>
		[SerializeField]
		private Text[] m_NumTexts;

		public void Setup()
		{
			for (int i = 0; i < m_ItemIcons.Length; i++)
			{
				m_ItemIcons[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 素材IDが-1か配列外の枠は隠す
		/// </summary>
		public void Apply(int[] itemIDs, int[] itemNums)
		{
			UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
			for (int i = 0; i < m_ItemIcons.Length; i++)
			{
				bool exist = i < itemIDs.Length && itemIDs[i] != -1;
				m_ItemIcons[i].gameObject.SetActive(exist);
				if (!exist)
				{
					continue;
				}
				m_ItemIcons[i].Apply(itemIDs[i]);
				// A slot without a matching text still shows its icon.
				if (i < m_NumTexts.Length)
				{
					// itemNums must be at least as long as the shown IDs; for example, 5 held of
					// 10 needed shows the held text followed by "/10".
					m_NumTexts[i].text = UIUtility.ItemHaveNumToString(userDataMng.GetItemNum(itemIDs[i])) + "/" + itemNums[i];
				}
			}
		}

		public void SetEnableRenderItemIcon(bool flg)
		{
			for (int i = 0; i < m_ItemIcons.Length; i++)
			{
				m_ItemIcons[i].SetEnableRenderItemIcon(flg);
			}
		}
	}
}
