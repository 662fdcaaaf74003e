/*
 * Fills the limit-break material panel for one character and handles selecting one material slot.
 * It reads the character's limit-break recipe row at the current limit-break count and shows the
 * gold cost. It fills one slot per recipe material, drawing the fourth slot's item from the
 * character's title. A slot with no material is hidden, and a shown slot's button is enabled only
 * when gold suffices, the owned count covers the need and EditUtility.CanLimitBreak allows it. A
 * click toggles the single selected index, refreshes highlights and the decide button through
 * SetIsSelecting, then calls ExecuteOnMaterialsChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace Star.UI.Edit
{
	// 限界突破素材リスト画面
	public class LimitBreakMaterialPanel : CharaEditSceneMaterialPanel
	{
		[SerializeField]
		private TextField			m_NecessaryFunds = null;

		[SerializeField]
		private LimitBreakItemInformation[]	m_ItemIconButtons = null;

		[SerializeField]
		private GameObject			m_CantLB = null;

		[SerializeField]
		private GameObject			m_ShortAmount = null;

		[SerializeField]
		private TitleImage			m_TitleImage = null;

		[SerializeField]
		private CustomButton		m_DecideButton = null;

		/// <summary>
		/// -1 means no slot is selected; SetIsSelecting treats it as clearing every highlight and
		/// disabling the decide button.
		/// </summary>
		protected int m_SelectButtonIdx = -1;

		public override void Setup(EquipWeaponCharacterDataController cdc)
		{
			long	charaMngId = cdc.GetCharaMngId();
			int		charaLB = cdc.GetCharaLimitBreak();

			DatabaseManager			databaseManager = GameSystem.Inst.DbMng;
			UserDataManager			userData		= GameSystem.Inst.UserDataMng ;
			CharacterListDB_Param	charaInfo		= databaseManager.CharaListDB.GetParam (cdc.GetCharaId());

			CharacterLimitBreakListDB_Param	sLBParam = databaseManager.CharaLimitBreakListDB.GetParam (charaInfo.m_LimitBreakRecipeID) ;

			// The current limit-break count indexes every per-level array of the recipe row, so
			// count 2 reads element 2 of m_Amounts, m_ItemIDs_1 and the rest; with "#,0" a cost of
			// 12000 shows as "12,000".
			m_NecessaryFunds.SetValue(sLBParam.m_Amounts[charaLB].ToString("#,0"));

			// Shared by all slots: when gold is short, no slot button is enabled regardless of
			// item counts.
			bool	IsEnough = true;
			m_ShortAmount.SetActive(false);
			
			if( userData.UserData.IsShortOfGold( sLBParam.m_Amounts[charaLB] ))
			{
				// 所持金が足りない
				IsEnough = false;
			}

			for (int itemIdx = 0; itemIdx < m_ItemIconButtons.Length; ++itemIdx)
			{
				int itemId = -1;
				int materialNum = 0;
				string itemName = "-----";

				// The slot index picks the material source; an index of 4 or more matches no case,
				// keeps itemId -1 and is hidden below.
				switch (itemIdx)
				{
					case 0:
					{
						itemId		= sLBParam.m_ItemIDs_1[charaLB];
						materialNum	= sLBParam.m_ItemNums_1[charaLB];
					}
					break;

					case 1:
					{
						itemId		= sLBParam.m_ItemIDs_2[charaLB];
						materialNum	= sLBParam.m_ItemNums_2[charaLB];
					}
					break;

					case 2:
					{
						itemId		= sLBParam.m_ItemIDs_3[charaLB];
						materialNum	= sLBParam.m_ItemNums_3[charaLB];
					}
					break;

					case 3:
					{
						// The fourth slot's item id comes from the title table: user character
						// data gives the character id, then its named type, then the title type,
						// then that title row's limit-break item; the required count still comes
						// from the recipe row.
						TitleListDB_Param titleParam = databaseManager.TitleListDB.GetParam (databaseManager.NamedListDB.GetTitleType(((eCharaNamedType)databaseManager.CharaListDB.GetParam(userData.GetUserCharaData(charaMngId).Param.CharaID).m_NamedType)));
						itemId		= titleParam.m_LimitBreakItemID;
						materialNum	= sLBParam.m_TitleItemNums[charaLB];
					}
					break;
				}

				//素材なし
				if (materialNum <= 0 || itemId == -1)
				{
					//非表示
					m_ItemIconButtons[itemIdx].SetActive(false);
					continue;
				}

				int hasCount = userData.GetItemNum(itemId);

				ItemListDB		itemListDB	= databaseManager.ItemListDB;

				// Linear scan with no break, so if ids repeat the last match supplies the name;
				// with no match the name stays "-----".
				for (int index = 0; index < itemListDB.m_Params.Length; index++)
				{
					ItemListDB_Param	param = itemListDB.m_Params[index];
					if (param.m_ID == itemId)
					{
						//マテリアル名取得
						itemName = param.m_Name;
					}
				}

				m_ItemIconButtons[itemIdx].Setup();
				m_ItemIconButtons[itemIdx].Apply(itemId, itemName, materialNum, hasCount);
				// Order matters: the gold result is applied first, and an item shortage can then
				// only switch the button off, never back on.
				m_ItemIconButtons[itemIdx].SetCustomButtonInteractable(IsEnough);

				// 要求数が足りない
				if (materialNum > hasCount)
				{
					m_ItemIconButtons[itemIdx].SetCustomButtonInteractable( false );
				}
			}

			// 限界突破可能
			bool isLimitBreak =	EditUtility.CanLimitBreak(charaMngId);

			m_CantLB.SetActive(false);
			// Runs after the loop, so it overrides every slot's interactability, hidden slots
			// included.
			if (!isLimitBreak)
			{	// 限界突破不可能
				for (int itemIdx = 0; itemIdx < m_ItemIconButtons.Length; ++itemIdx)
				{
					m_ItemIconButtons[itemIdx].SetCustomButtonInteractable( false ) ;
				}
			}

			m_TitleImage.Setup();
			m_TitleImage.Prepare(cdc.GetCharaTitleType());
			m_TitleImage.AutoDisplay();

			// Clears highlights and disables the decide button; m_SelectButtonIdx itself is left
			// as it is.
			SetIsSelecting(-1);

		}

		public override int GetSelectButtonIdx()
		{
			return m_SelectButtonIdx;
		}

		protected override CustomButton GetDecideButton()
		{
			return m_DecideButton;
		}

		public  void SetIsSelecting(int idx)
		{
			for(int n=0;n<m_ItemIconButtons.Length;n++)
			{
				m_ItemIconButtons[n].SetIsSelecting( n==idx ) ;
			}
			
			if( m_DecideButton != null )
			{
				// The decide button is enabled only for an index inside the slot array; -1 or any
				// out-of-range index disables it.
				m_DecideButton.Interactable = ( 0 <= idx && idx < m_ItemIconButtons.Length ) ;
			}
		}

		/// <summary>
		/// Passes the current index, which always equals m_SelectButtonIdx, so the toggle rule
		/// always clears the selection to -1 and then notifies.
		/// </summary>
		public override void OnClickSelectButton()
		{
			OnClickSelectButton( m_SelectButtonIdx ) ;
		}

		public override void OnClickSelectButton( int idx )
		{
			// Toggle: with slot 1 selected, clicking 1 gives -1 and clicking 2 gives 2.
			if( m_SelectButtonIdx != idx )
			{
				m_SelectButtonIdx = idx ;
			}
			else
			{
				m_SelectButtonIdx = -1 ;
			}

			SetIsSelecting(m_SelectButtonIdx);

			this.ExecuteOnMaterialsChanged();
		}

	}
}
