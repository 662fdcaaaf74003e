/*
 * Shows one trade cost, such as an item, gems, gold or a point currency, with its icon, name,
 * owned amount and required amount. It also checks whether the player has enough. Apply fills the
 * fields and sets IsEnoughSrc and the execute button. GetName then reuses the stored type and
 * amount to build a label such as a name followed by a count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star.UI.Shop
{	
	public class ShopTradeSrc
		: MonoBehaviour
	{		
		[SerializeField]
		PrefabCloner m_VariableIconWithFrameCloner = null;

		[SerializeField]
		Text m_NameText = null;

		[SerializeField]
		Text m_HaveNum = null;

		[SerializeField]
		Text m_UseNum = null;

		[SerializeField]
		CustomButton m_ExecButton = null;

		/// <summary>
		/// Set by Apply. It stays true for None and for any type that the switch does not handle.
		/// </summary>
		public bool IsEnoughSrc { get; set; }
		int m_Use;

		ePresentType m_SrcPresentType;

		/// <summary>
		/// For example, an item with 3 owned and useNum 5 fails the check, so the required text is
		/// wrapped by GetNotEnoughString and IsEnoughSrc becomes false. The button is then disabled
		/// whatever interactable says.
		/// </summary>
		public void Apply(ePresentType src, int id, int useNum, bool interactable)
		{
			//先にスイッチ
			if(src == ePresentType.None)
			{
				//なしの場合は親オブジェクトごと消しちゃう
				this.gameObject.SetActive(false);
			}
			else
			{
				this.gameObject.SetActive(true);
			}

			// It starts as true and only a branch that finds a shortfall clears it, so a None
			// source counts as enough.
			bool bEnough = true;
			m_Use = useNum;
			m_SrcPresentType = src;
			switch(src)
			{
				case ePresentType.Item:
					m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyItem(id);

					m_NameText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(id).m_Name;
					int num = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(id);
					m_HaveNum.text = UIUtility.ItemHaveNumToString(num, true);
					m_UseNum.text = useNum.ToString();
					if(num < useNum)
					{
						bEnough = false;
						m_UseNum.text = UIUtility.GetNotEnoughString(new StringBuilder(m_UseNum.text)).ToString();
					}
					break;

				// Both gem types share one branch and are compared against the single UserData.Gem
				// total.
				case ePresentType.UnlimitedGem:	// unify
				case ePresentType.LimitedGem:	// unify
					m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyGem();

					m_NameText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gem);
					
					long gem = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gem;
					m_HaveNum.text = UIUtility.GemValueToString(gem, true);
					m_UseNum.text = UIUtility.GemValueToString(useNum, false);
					if(gem < useNum)
					{
						bEnough = false;
						m_UseNum.text = UIUtility.GetNotEnoughString(new StringBuilder(m_UseNum.text)).ToString();
					}
					break;

				case ePresentType.Gold:
					m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyGold();

					m_NameText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gold);

					long gold = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gold;
					m_HaveNum.text = UIUtility.GemValueToString(gold, true);
					m_UseNum.text = UIUtility.GoldValueToString(useNum, false);
					if(gold < useNum)
					{
						bEnough = false;
						m_UseNum.text = UIUtility.GetNotEnoughString(new StringBuilder(m_UseNum.text)).ToString();
					}
					break;
				case ePresentType.KRRPoint:
					
					m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyDorrivik();

					m_NameText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.DorrivikPoint);

					// The text set here is replaced a few lines below by the KPValueToString form.
					m_HaveNum.text = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.KRRPoint.GetPoint().ToString();

					long kpValue = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.KRRPoint.GetPoint();
					m_HaveNum.text = UIUtility.KPValueToString(kpValue, true);
					m_UseNum.text = UIUtility.KPValueToString(useNum, false);
					if(kpValue < useNum)
					{
						bEnough = false;
						m_UseNum.text = UIUtility.GetNotEnoughString(new StringBuilder(m_UseNum.text)).ToString();
					}
					break;
			}

			this.IsEnoughSrc = bEnough;
			// The button needs both conditions: enough of this source, and the caller's own
			// permission.
			m_ExecButton.Interactable = this.IsEnoughSrc && interactable;
		}

		/// <summary>
		/// It appends a count only when more than one is used. For example, an item named "Potion"
		/// with m_Use 3 gives "Potionx3", while an amount of 1 or less gives just the name. The
		/// count is formatted per currency type.
		/// </summary>
		public string GetName()
		{
			if(m_Use > 1)
			{
				//個数表記を付け足す
				string useNum = string.Empty;
				switch(m_SrcPresentType)
				{
					case ePresentType.Gold:		useNum = UIUtility.GoldValueToString(m_Use, false);		break;
					case ePresentType.KRRPoint:	useNum = UIUtility.KPValueToString(m_Use, false);		break;
					case ePresentType.UnlimitedGem:			// unify
					case ePresentType.LimitedGem:	useNum = UIUtility.GemValueToString(m_Use, false);		break;
					default:						useNum = m_Use.ToString();								break;
				}
				return m_NameText.text + "x" + useNum;
			}

			return m_NameText.text;
		}
	}
}
