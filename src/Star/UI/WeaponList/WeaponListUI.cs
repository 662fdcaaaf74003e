/*
 * Shows the user's weapons in a scroll list in equip, upgrade or sale mode and reports what was
 * picked to its owner. A Setup method picks the mode, sizes the scroll, gives it the IDs of
 * equipped weapons and subscribes scroll and detail-window events. Those handlers store the picked
 * weapon and button, then raise OnClickButton so the owner can read SelectedWeaponMngID and
 * SelectButton. In sale mode up to SELECT_MAX picks are kept in order, with their count and total
 * price shown. PlayIn and PlayOut start steps that Update advances as animations finish, and
 * IsMenuEnd turns true at End.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Star.UI.WeaponList
{
	/// <summary>
	/// 武器確認UI
	/// </summary>
	public class WeaponListUI : MenuUIBase
	{
		/// <summary>
		/// Set before OnClickButton is raised so handlers can read which action fired.
		/// </summary>
		public enum eButton
		{
			None = -1, // 閉じる

			Weapon,    // 装備を選択した
			Sale,      // 売却した
		}

		/// <summary>
		/// Changed through ChangeStep. Update only moves In to Idle and Out to End.
		/// </summary>
		private enum eStep
		{
			Hide = 0,

			In,
			Idle,
			Out,
			End,

			Window,

			Num
		}

		/// <summary>
		/// Scroll height in equip and upgrade modes. Sale mode uses FOOTERHEIGHT, 65 less, while
		/// m_SaleObj is shown.
		/// </summary>
		private const float NORMALHEIGHT = 480.0f;
		private const float FOOTERHEIGHT = 415.0f;

		/// <summary>
		/// Most weapons that can be picked for sale at once. At this count further picks are
		/// ignored and the scroll's sale selection is turned off.
		/// </summary>
		private const int SELECT_MAX = 20;

		// ステップ.
		private eStep m_Step = eStep.Hide;

		[SerializeField]
		private WeaponScroll m_Scroll;

		[SerializeField]
		private AnimUIPlayer[] m_AnimUIPlayerArray;

		[SerializeField]
		private UIGroup m_MainGroup;

		[SerializeField]
		private WeaponDetailGroup m_DetailGroup;

		[SerializeField]
		private GameObject m_SaleObj;

		[SerializeField]
		private Text m_SelectNumText;

		[SerializeField]
		private Text m_SalePrice;

		[SerializeField]
		private CustomButton m_ResetButton;

		[SerializeField]
		private CustomButton m_ExecSaleButton;

		// 編成中の情報
		private UserBattlePartyData m_PartyData = null;
		private UserSupportPartyData m_SupportPartyData = null;
		private int m_SlotIdx;
		/// <summary>
		/// Character in the edited slot. When it is -1, OnClickWeaponEquipCallBack passes -1 as the
		/// cost limit.
		/// </summary>
		private long m_CharaMngID;

		// 選択している者
		long m_SelectedWeaponMngID = -1;
		/// <summary>
		/// Sale picks in pick order. Each item's m_SaleSelectIdx equals its position here, and is
		/// -1 when not picked.
		/// </summary>
		List< WeaponScrollItemData > m_SelectedList = new List< WeaponScrollItemData >();

		// 何かボタンを押しました
		eButton m_SelectButton = eButton.None;

		/// <summary>
		/// 押したボタンを返す
		/// </summary>
		public eButton SelectButton { get { return this.m_SelectButton; } }

		/// <summary>
		/// 選択した武器
		/// </summary>
		public long SelectedWeaponMngID { get { return this.m_SelectedWeaponMngID; } }

		/// <summary>
		/// 複数選択したリスト
		/// </summary>
		public List< long > SelectedWeaponList
		{
			// Builds a new list of IDs on every read, in pick order.
			get
			{ 
				List< long > list = new List<long>() ;
				for( int i=0 ; i<m_SelectedList.Count ; i++ ) 
				{
					list.Add( m_SelectedList[i].m_WeaponMngID ) ;
				}
				return list ;
			}
		}

		/// <summary>
		/// 何かボタンがおされたら呼ばれます
		/// </summary>
		public event System.Action OnClickButton;

		/// <summary>
		/// 編成画面
		/// </summary>
		/// <param name="partyData">編成パーティ</param>
		/// <param name="slotIdx">編成パーティのスロット</param>
		public void SetupEquip(UserBattlePartyData partyData, int slotIdx)
		{
			// Gathers every weapon equipped anywhere in the party, skipping empty (-1) slots, and
			// passes them to the scroll along with the slot's character.
			m_PartyData = partyData;
			m_SupportPartyData = null;
			m_SlotIdx = slotIdx;
			m_CharaMngID = m_PartyData.GetMemberAt(m_SlotIdx);

			List<long> equipped = new List<long>();
			for (int i = 0; i < m_PartyData.WeaponMngIDs.Length; ++i)
			{
				if (m_PartyData.WeaponMngIDs[i] != -1)
				{
					equipped.Add(m_PartyData.WeaponMngIDs[i]);
				}
			}

			SetupEquip(equipped);
		}
		public void SetupEquip(UserSupportPartyData supportPartyData, int slotIdx)
		{
			m_PartyData = null;
			m_SupportPartyData = supportPartyData;
			m_SlotIdx = slotIdx;
			// Same as the battle-party overload, reading the support party's list.
			m_CharaMngID = m_SupportPartyData.GetMemberAt(m_SlotIdx);

			List<long> equipped = new List<long>();
			for (int i = 0; i < m_SupportPartyData.WeaponMngIDs.Count; ++i)
			{
				if (m_SupportPartyData.WeaponMngIDs[i] != -1)
				{
					equipped.Add(m_SupportPartyData.WeaponMngIDs[i]);
				}
			}

			SetupEquip(equipped);
		}
		/// <summary>
		/// Shared equip setup: full height and equip mode, with Setup called after the data is set.
		/// A weapon tap opens the detail window; equipping there, or tapping removal, reports a
		/// Weapon choice.
		/// </summary>
		private void SetupEquip(List<long> equipped)
		{
			RectTransform rectTransform = m_Scroll.GetComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, NORMALHEIGHT);

			m_Scroll.SetMode(WeaponScroll.eMode.Equip);
			m_Scroll.SetEquipData(m_CharaMngID, equipped);
			m_Scroll.Setup();
			m_Scroll.OnClickWeapon += OnClickWeaponEquipCallBack;
			m_Scroll.OnClickRemove += OnClickRemoveCallBack;

			m_DetailGroup.OnEquip += OnClickEquip;

			m_SaleObj.SetActive(false);
		}

		/// <summary>
		/// 強化画面
		/// </summary>
		public void SetupUpgrade()
		{
			// Needs user data through GameSystem; if it is not available, nothing is set up.
			if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}
	
			RectTransform rectTransform = m_Scroll.GetComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, NORMALHEIGHT);

			// No equipped list is given here. A tap reports the weapon and a hold opens the detail
			// window.
			m_Scroll.SetMode(WeaponScroll.eMode.Upgrade);
			m_Scroll.Setup();
			m_Scroll.OnClickWeapon += OnClickWeaponCallBack;
			m_Scroll.OnHoldWeapon += OnHoldWeaponCallBack;
			m_Scroll.OnClickRemove += OnClickRemoveCallBack;

			m_SaleObj.SetActive(false);
		}

		/// <summary>
		/// 売却画面
		/// </summary>
		public void SetupSale()
		{
			if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			// Collects weapons equipped in every battle and support party for the sale list; an ID
			// found in several parties is added more than once.
			List<long> equipped = new List<long>();
			for (int j = 0; j < GameSystem.Inst.UserDataMng.UserBattlePartyDatas.Count; ++j)
			{
				for (int k = 0; k < GameSystem.Inst.UserDataMng.UserBattlePartyDatas[j].WeaponMngIDs.Length; ++k)
				{
					long mngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[j].WeaponMngIDs[k];
					if (mngID != -1)
					{
						equipped.Add(mngID);
					}
				}
			}
			for (int j = 0; j < GameSystem.Inst.UserDataMng.UserSupportPartyDatas.Count; ++j)
			{
				for (int k = 0; k < GameSystem.Inst.UserDataMng.UserSupportPartyDatas[j].WeaponMngIDs.Count; ++k)
				{
					long mngID = GameSystem.Inst.UserDataMng.UserSupportPartyDatas[j].WeaponMngIDs[k];
					if (mngID != -1)
					{
						equipped.Add(mngID);
					}
				}
			}

			RectTransform rectTransform = m_Scroll.GetComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, FOOTERHEIGHT);

			// -1 as the character, since no slot is being edited.
			m_Scroll.SetEquipData(-1, equipped);
			m_Scroll.SetMode(WeaponScroll.eMode.Sale);
			m_Scroll.Setup();
			m_Scroll.OnClickWeapon += OnClickWeaponCallBack;
			m_Scroll.OnHoldWeapon += OnHoldWeaponCallBack;
			m_Scroll.OnClickRemove += OnClickRemoveCallBack;

			m_SaleObj.SetActive(true);

			// Fills the count, price and button states for the empty selection.
			UpdateDisp();
		}

		/// <summary>
		/// Drops every sale pick, clearing their indices first, then reloads the user's weapons
		/// into the scroll and redraws the sale footer.
		/// </summary>
		public void Refresh()
		{
			for (int i = 0; i < m_SelectedList.Count; ++i)
			{
				m_SelectedList[i].m_SaleSelectIdx = -1;
			}
			m_SelectedList.Clear();

			m_Scroll.OpenUserWeaponList();
			
			this.UpdateDisp();
		}
		private void Update()
		{
			switch (m_Step)
			{
			case eStep.Hide:
				break;
			// Stays in In while any AnimUIPlayer is still in its in state or the main group has
			// not finished opening.
			case eStep.In:
				{
					bool isContinue = true;
					for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
					{
						if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
						{
							isContinue = false;
							break;
						}
					}
					if (!m_MainGroup.IsDonePlayIn)
					{
						isContinue = false;
					}

					if (isContinue)
					{
						ChangeStep(eStep.Idle);
					}
				}
				break;
			case eStep.Idle:
				break;
			// Same wait as In, for the out animations and the main group's close.
			case eStep.Out:
				{
					bool isContinue = true;
					for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
					{
						if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
						{
							isContinue = false;
							break;
						}
					}
					if (!m_MainGroup.IsDonePlayOut)
					{
						isContinue = false;
					}

					if (isContinue)
					{
						ChangeStep(eStep.End);
					}
				}
				break;
			case eStep.End:
				break;
			}
		}

		// ステップ変更.
		private void ChangeStep(eStep step)
		{
			// Input is on only in Idle, so taps during play-in or play-out do nothing. End
			// destroys the scroll, and the owner then sees IsMenuEnd.
			m_Step = step;

			switch (step)
			{
			case eStep.Hide:
				this.SetEnableInput(false);
				this.gameObject.SetActive(false);
				break;

			case eStep.In:
				this.gameObject.SetActive(true);
				this.SetEnableInput(false);
				break;

			case eStep.Idle:
				this.gameObject.SetActive(true);
				this.SetEnableInput(true);
				break;

			case eStep.Out:
				this.gameObject.SetActive(true);
				this.SetEnableInput(false);
				break;

			case eStep.End:
				this.SetEnableInput(false);
				m_Scroll.Destroy();

				// メインメニューに戻る.
				break;
			}
		}

		/// <summary>
		/// Starts the in-animation of every AnimUIPlayer and opens the main group; Update moves to
		/// Idle when they finish.
		/// </summary>
		public override void PlayIn()
		{
			ChangeStep(eStep.In);

			for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
			{
				m_AnimUIPlayerArray[i].PlayIn();
			}

			m_MainGroup.Open();
		}

		/// <summary>
		/// Closes the detail window along with the main group; Update moves to End when the out
		/// animations finish.
		/// </summary>
		public override void PlayOut()
		{
			this.ChangeStep(eStep.Out);

			for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}

			m_MainGroup.Close();
			m_DetailGroup.Close();
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		// 解説ウィンドウを開くコールバック
		// 装備画面
		public void OnClickWeaponEquipCallBack(WeaponScrollItemData data)
		{
			// Stays -1 when no character is in the slot; otherwise the character's Cost is passed
			// to the detail window as costMax.
			int costMax = -1;
			if (m_CharaMngID != -1)
			{
				costMax = GameSystem.Inst.UserDataMng.GetUserCharaData(m_CharaMngID).Param.Cost;
			}
			m_DetailGroup.Open(GameSystem.Inst.UserDataMng.GetUserWpnData(data.m_WeaponMngID), true, costMax);
		}

		// 装備確定
		private void OnClickEquip(long mngID)
		{
			// Reached from the detail window's OnEquip, which only the equip setup subscribes.
			m_SelectedWeaponMngID = mngID;
			m_SelectButton = eButton.Weapon;
			this.OnClickButton.Call();
		}

		/// <summary>
		/// 「なし」をおしたら（編成メインだけ）
		/// </summary>
		public void OnClickRemoveCallBack()
		{
			// -1 tells the owner to empty the slot.
			m_SelectedWeaponMngID = -1;
			m_SelectButton = eButton.Weapon;
			this.OnClickButton.Call();
		}

		// 強化画面

		/// <summary>
		/// 一度 Weapon 選択状態に遷移してから
		/// 改めて「売却」か決める状態
		/// </summary>
		public void OnClickWeaponCallBack(WeaponScrollItemData data)
		{
			// Sale mode toggles the pick. Removing renumbers the rest: picks A0, B1, C2 with B
			// tapped again become A0, C1. Adding sets the index to the current count and is
			// ignored at SELECT_MAX.
			if (m_Scroll.Mode == WeaponScroll.eMode.Sale)
			{
				if (m_SelectedList.Contains(data))
				{
					data.m_SaleSelectIdx = -1;
					m_SelectedList.Remove(data);

					for (int i = 0; i < m_SelectedList.Count; ++i)
					{
						m_SelectedList[i].m_SaleSelectIdx = i;
					}
				}
				else if (m_SelectedList.Count < SELECT_MAX)
				{
					data.m_SaleSelectIdx = m_SelectedList.Count;
					m_SelectedList.Add(data);
				}
				this.UpdateDisp();
			}

			// In every mode the tap then refreshes the scroll and is reported as a Weapon choice.
			m_Scroll.ForceApply();
			m_SelectedWeaponMngID = data.m_WeaponMngID;
			m_SelectButton = eButton.Weapon;
			this.OnClickButton.Call();
		}

		/// <summary>
		/// 「売却」ボタンを押した時
		/// </summary>
		public void OnClickSaleButtonCallBack()
		{
			// Only the button is set; the picks stay available through SelectedWeaponList.
			m_SelectButton = eButton.Sale;
			this.OnClickButton.Call();
		}

		public void OnClickReleaseSelectButtonCallBack()
		{
			// Clears all sale picks, then redraws the scroll and footer.
			for (int i = 0; i < m_SelectedList.Count; ++i)
			{
				m_SelectedList[i].m_SaleSelectIdx = -1;
			}
			m_SelectedList.Clear();

			m_Scroll.ForceApply();

			this.UpdateDisp();
		}

		private void UpdateDisp()
		{
			// At SELECT_MAX picks the scroll stops offering sale selection.
			if (m_SelectedList.Count >= SELECT_MAX)
			{
				m_Scroll.SetEnableSaleSelect(false);
			}
			else
			{
				m_Scroll.SetEnableSaleSelect(true);
			}

			// 枚数
			m_SelectNumText.text = m_SelectedList.Count + " / " + SELECT_MAX;
			
			// 金額
			int price = 0;
			// Total of each pick's m_SaleAmount from the weapon list DB. E.g. picks worth 100 and
			// 250 give 350, shown through GoldValueToString.
			for (int i = 0; i < m_SelectedList.Count; ++i)
			{
				int weaponID = GameSystem.Inst.UserDataMng.GetUserWpnData(m_SelectedList[i].m_WeaponMngID).Param.WeaponID;
				price += GameSystem.Inst.DbMng.WeaponListDB.GetParam(weaponID).m_SaleAmount;
			}
			m_SalePrice.text = UIUtility.GoldValueToString(price, false);

			// ボタン有効
			m_ResetButton.Interactable = m_SelectedList.Count > 0;
			m_ExecSaleButton.Interactable = m_SelectedList.Count > 0;
		}

		// 長押しで解説ウィンドウを開く
		public void OnHoldWeaponCallBack(WeaponScrollItemData data)
		{
			// A hold opens details with false and a cost limit of -1, unlike the equip tap.
			m_DetailGroup.Open(GameSystem.Inst.UserDataMng.GetUserWpnData(data.m_WeaponMngID), false, -1);
		}
	}
}
