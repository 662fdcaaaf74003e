/*
 * Drives one gacha purchase button. Apply maps a cost slot's data to a visual type and hides the
 * whole button when no type applies. Otherwise it swaps in that type's normal, pushed and label
 * sprites, then sets interactivity, the cost icon and the cost text through SetState. The slot
 * passed to Apply is stored and sent back through OnClickGachaButton when the click callback runs,
 * so the owner can tell which slot was pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.GachaSelect
{
	public class GachaButton : MonoBehaviour
	{
		//=================================================================
		// 変数
		//=================================================================
		[System.Serializable]
		public class ButtonSpriteInformation
		{
			[SerializeField]
			public Sprite m_SpriteNormal;
			[SerializeField]
			public Sprite m_SpritePush;
			[SerializeField]
			public Sprite m_SpriteLabel;
		}

		public enum eGachaButtonType
		{
			Error = 0,
			Stone,
			Stone10,
			Only,
			Ticket,
			LimitTicket,
			First10
		}
		/// <summary>
		/// This array is indexed by casting eGachaButtonType to int, so its entries must follow the
		/// enum's declaration order with Error at index 0. First10 reads index 6, so seven entries
		/// are needed.
		/// </summary>
		[SerializeField, Tooltip("ボタンの元リソース.列挙順.")]
		private ButtonSpriteInformation[] m_ButtonSpriteInfos;
		[SerializeField]
		private Image m_ButtonImageNormal;
		[SerializeField]
		private Image m_ButtonImagePush;
		[SerializeField]
		private Image m_ButtonImageLabel;
		[SerializeField]
		private CustomButton m_CustomButton;
		[SerializeField]
		private PrefabCloner m_VariableIconCloner;
		[SerializeField]
		private GameObject m_LimitObj;
		[SerializeField]
		private Text m_CostNumText;

		private GachaSelectUI.eCostPattern m_CostPattern;
		//=================================================================
		// プロパティ、アクション
		//=================================================================
		public event System.Action<GachaSelectUI.eCostPattern> OnClickGachaButton;
		//=================================================================
		// public関数
		//=================================================================
		public void Apply(GachaSelectUI.eCostPattern costPattern, GachaSelectUI.UIGachaData.UIGachaButtonData buttonData)
		{
			m_CostPattern = costPattern;
			// The type stays Error when the data is null, marked as not existing, or has a play
			// type the switch does not handle; Apply then hides the button.
			eGachaButtonType setType = eGachaButtonType.Error;
			if (buttonData != null && buttonData.m_Exist)
			{
				switch (buttonData.m_PlayType)
				{
					case GachaDefine.ePlayType.Unlimited:
						setType = eGachaButtonType.Only;
						break;
					case GachaDefine.ePlayType.Gem1:
						setType = eGachaButtonType.Stone;
						break;
					case GachaDefine.ePlayType.Gem10:
					{
						// A ten-pull flagged as the first ten-pull gets its own art. Any other
						// ten-pull uses the Stone10 art.
						if (buttonData.m_ExCondition == GachaSelectUI.UIGachaData.eExCondition.First10)
						{
							setType = eGachaButtonType.First10;
						}
						else
						{
							setType = eGachaButtonType.Stone10;
						}
					}
						break;
					case GachaDefine.ePlayType.Item:
					{
						ItemListDB_Param param = ItemListDB_Ext.GetParam(GameSystem.Inst.DbMng.ItemListDB, buttonData.m_ItemID);

						// The item's first type argument picks the art: 0 gives Ticket, and any
						// other value gives LimitTicket.
						if (param.m_TypeArgs[0] == 0)
						{
							setType = eGachaButtonType.Ticket;
						}
						else
						{
							setType = eGachaButtonType.LimitTicket;
						}
					}
						break;
				}
			}

			if (setType != eGachaButtonType.Error)
			{
				gameObject.SetActive(true);
				SetSprite(setType);
				SetState(buttonData.m_Interactable, buttonData.m_PlayType, buttonData.m_CostNum, buttonData.m_ItemID);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		//=================================================================
		// private関数
		//=================================================================
		private void SetSprite(eGachaButtonType type)
		{
			m_ButtonImageNormal.sprite = m_ButtonSpriteInfos[(int)type].m_SpriteNormal;
			m_ButtonImagePush.sprite = m_ButtonSpriteInfos[(int)type].m_SpritePush;
			m_ButtonImageLabel.sprite = m_ButtonSpriteInfos[(int)type].m_SpriteLabel;
		}

		/// <summary>
		/// A cost of 0 overrides the play type: the gem icon and the free label are shown whatever
		/// the type. Otherwise the number is followed by a unit text, e.g. Gem10 with a cost of 50
		/// shows "50" plus the common count text. Only Unlimited turns on the limit marker, and
		/// Item shows the item's own icon with the ticket unit.
		/// </summary>
		public void SetState(bool interactable, GachaDefine.ePlayType playType, int useNum, int itemID = -1)
		{
			m_CustomButton.Interactable = interactable;
			if (useNum == 0)
			{
				m_VariableIconCloner.GetInst<VariableIcon>().ApplyGem();
				m_CostNumText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.GachaSelectFree);
				m_LimitObj.SetActive(false);
			}
			else
			{
				switch (playType)
				{
					case GachaDefine.ePlayType.Gem1:
					case GachaDefine.ePlayType.Gem10:
						m_VariableIconCloner.GetInst<VariableIcon>().ApplyGem();
						m_CostNumText.text = useNum.ToString() + GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonNum);
						m_LimitObj.SetActive(false);
						break;
					case GachaDefine.ePlayType.Unlimited:
						m_VariableIconCloner.GetInst<VariableIcon>().ApplyGem();
						m_CostNumText.text = useNum.ToString() + GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonNum);
						m_LimitObj.SetActive(true);
						break;
					case GachaDefine.ePlayType.Item:
						m_VariableIconCloner.GetInst<VariableIcon>().ApplyItem(itemID);
						m_CostNumText.text = useNum.ToString() + GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonTicketNum);
						m_LimitObj.SetActive(false);
						break;
				}
			}
		}

		public void OnClickButtonCallBack()
		{
			if (OnClickGachaButton != null) OnClickGachaButton(m_CostPattern);
		}
	}
}
