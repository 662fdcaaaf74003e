/*
 * Horizontally paged scroll with one item per party. It holds the parties controller, builds a
 * PartyPanelData for each party, and keeps the selected party's name and cost text in step with
 * the current page. On each Update it pushes the scroll mode to every visible party panel and
 * re-applies the selection when the page or the selected party changes. Slot presses arrive
 * through each item's callbacks and are raised as the click, hold and weapon events the edit
 * screen subscribes to, after a mode check and, for clicks, a slot check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star.UI.Edit
{
	public class PartyScroll : InfiniteScrollEx
	{
		public enum eMode
		{
			Edit,
			Quest,
			QuestStart,
			View,
			PartyDetail,
		}

		/** シーンオブジェクトが解決な人（きっと　PartyEditUIBase　） */
		[System.Obsolete]
		[SerializeField]
		private PartyEditUIBase m_UI = null ;

		[SerializeField]
		private RectTransform	m_Window = null;

		[SerializeField]
		private Text							m_PartyNameObj	= null;

		[SerializeField]
		private Text							m_PartyCostObj	= null;

		private eMode m_Mode = eMode.Edit;
		public static bool ModeToEditActive(eMode mode)
		{
			switch(mode)
			{
			case eMode.Edit:		return ( true );
			case eMode.Quest:		return ( true );
			case eMode.QuestStart:	return ( true );
			case eMode.View:		return ( true );
			}

			return ( true );
		}

		/// <summary>
		/// Horizontal scrolling and page buttons are on only in Edit and Quest; every other mode,
		/// PartyDetail included, turns them off.
		/// </summary>
		public static bool ModeToScrollActive(eMode mode)
		{
			switch(mode)
			{
			case eMode.Edit:		return ( true );
			case eMode.Quest:		return ( true );
			case eMode.QuestStart:	return ( false );
			case eMode.View:		return ( false );
			}

			return ( false );
		}

		public static bool ModeToTouchActive(eMode mode)
		{
			switch(mode)
			{
			case eMode.Edit:		return ( true );
			case eMode.Quest:		return ( true );
			case eMode.QuestStart:	return ( true );
			case eMode.View:		return ( true );
			}

			return ( true );
		}



		public static EnumerationPanelCoreBase.eMode ConvertPartyScrolleModeToEnumerationPanelCoreBaseeMode(eMode mode)
		{
			switch(mode)
			{
			case eMode.Edit:			return ( EnumerationPanelCoreBase.eMode.Edit ) ;
			case eMode.Quest:			return ( EnumerationPanelCoreBase.eMode.Quest ) ;
			case eMode.QuestStart:		return ( EnumerationPanelCoreBase.eMode.QuestStart ) ;
			case eMode.View:			return ( EnumerationPanelCoreBase.eMode.View ) ;
			case eMode.PartyDetail:		return ( EnumerationPanelCoreBase.eMode.PartyDetail ) ;
			}

			return ( EnumerationPanelCoreBase.eMode.Edit ) ;
		}

		private EquipWeaponPartiesController m_parties;

		// 最大コスト量
		private int								m_PartyMaxCost;

		/// <summary>
		/// Selected party index seen on the previous Update, so a change can be detected; it is -1
		/// before the first frame.
		/// </summary>
		private int								m_PreSelectPartyIdx = -1;

		/// <summary>
		/// Reads the item at the scroll's current data index, so it needs at least one item.
		/// </summary>
		public PartyPanelData SelectParty { get { return (PartyPanelData)m_ItemList[GetNowSelectDataIdx()]; } }
		public int SelectPartyIdx { get { return ( this.SelectParty.m_Party.GetPartyIndex() );}}
		public long SelectPartyMngID { get { return ( this.SelectParty.m_Party.GetMngId() );}}

		public EquipWeaponPartyMemberController SelectPartyChara { get { return GetSelectedPartyChara(); } }
		public int SelectCharaIdx { get { return ( this.SelectPartyChara.GetPartySlotIndex() ) ; } }
		public long SelectCharaMngID { get { return ( this.SelectPartyChara.GetCharaMngId() ) ; } }

		public string PartyName { get { return this.SelectParty.m_Party.GetPartyName() ; } }
		public int PartyCost { get { return this.SelectParty.m_Party.GetPartyCost() ; } }

		public int PartyMaxCost
		{
			get
			{
				return m_PartyMaxCost;
			}
			set
			{
				m_PartyMaxCost = value;
			}
		}

		// ページ切り替え時
		public event System.Action OnChangePage;
		// キャラクリック時
		public event System.Action OnClickChara;
		// キャラ長押し時
		public event System.Action OnHoldChara;
		// 武器クリック時
		public event System.Action OnClickWeapon;

		public void Initialize(EquipWeaponPartiesController parties)
		{
			m_parties = parties;
		}

		public override void Setup()
		{
			if(m_Window != null)
			{
				// Width is 160 per member across all parties and height is 520, with the window 56
				// larger each way. For example, 5 members give 800 by 520 and a window of 856 by
				// 576.
				var sizeDelta = new Vector2(160 * m_parties.HowManyPartyMemberAll(), 520);
				this.GetComponent<RectTransform>().sizeDelta = sizeDelta;
				m_Window.sizeDelta = new Vector2(sizeDelta.x+56, sizeDelta.y+56);
				base.Setup(sizeDelta.x);
			}
			else
			{
				base.Setup();
			}

			// The maximum cost comes from the user data and is the limit above which the cost text
			// turns red.
			m_PartyMaxCost = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.PartyCost;

			m_ScrollActiveControlType = eActiveControlType.None;
			m_ButtonActiveControlType = eActiveControlType.None;

			// アイテムの最大数を計算してアイテム追加
			// (1スクロール内のアイテム数は 最大パーティ数)
			// (1パーティ内の表示アイテム数は 表示最大パーティメンバー数)
			for( int i=0;i < m_parties.HowManyParties() ; i++ )
			{
				// Each party starts with slot 0 selected, and its callbacks send slot presses back
				// to this scroll.
				AddItem(new PartyPanelData(){
						m_Party = m_parties.GetParty(i),
						m_NowSelectedCharaSlotIndex = 0,
						m_OnClickCharaPanel = OnClickPartyChara,
						m_OnHoldCharaPanel = OnHoldPartyChara
				});
			}
		}

		protected override void Update()
		{
			// Updateは絶対に呼ぶ
			base.Update();

			for(int i=0; i<this.m_ActiveInstList.Count; ++i)
			{
				((PartyEditPartyPanelBase)m_ActiveInstList[i]).SetEditMode(ConvertPartyScrolleModeToEnumerationPanelCoreBaseeMode(m_Mode));
			}

			// C# remainder keeps the sign, so a negative page is wrapped: with 3 items, -4 gives
			// -1 and then 2.
			int nowIndex = this.m_NowSelect % this.m_ItemList.Count;
			if(m_NowSelect < 0){ nowIndex = (this.m_ItemList.Count + nowIndex) % this.m_ItemList.Count;	}
			// Resync the name and cost without moving the scroll when the page differs from the
			// selected party, or when the selected party changed since the last frame.
			if(nowIndex != this.SelectPartyIdx)
			{
				SetSelectPartyIdx(nowIndex, false, false);
			}
			if(this.SelectPartyIdx != this.m_PreSelectPartyIdx)
			{
				SetSelectPartyIdx(nowIndex, false, false);
			}
			this.m_PreSelectPartyIdx = this.SelectPartyIdx;
		}

		public int	HowManyChildPanelAllChildren   (){ return m_parties.HowManyPartyMemberAll();	}
		public int	HowManyChildPanelEnableChildren(){ return m_parties.HowManyPartyMemberEnable();	}


		public void SetEditMode(eMode mode)
		{
			m_Mode = mode;

			var scrollActive = ModeToScrollActive(m_Mode);

			for(int i = 0; i < this.m_ActiveInstList.Count; ++i)
			{
				((PartyEditPartyPanelBase)m_ActiveInstList[i]).SetEditMode(ConvertPartyScrolleModeToEnumerationPanelCoreBaseeMode(m_Mode));
			}

			// For example, View turns off horizontal dragging and hides both arrows.
			m_ScrollRect.horizontal = scrollActive;
			m_LeftButtonObj.SetActive(scrollActive);
			m_RightButtonObj.SetActive(scrollActive);
		}

		public void SetSelectPartyIdx(int idx, bool scroll, bool immediate)
		{
			// Wrap the index into range: with 5 items, -1 becomes 4. An empty list makes the
			// remainder throw DivideByZeroException.
			int nowSelect = idx % m_ItemList.Count;
			while(nowSelect<0){nowSelect+=m_ItemList.Count;}

			if(scroll)
			{
				// The page only moves when scroll is true, and it moves using the unwrapped index.
				SetSelectIdx(idx, !immediate);
			}
			// 名前を表示
			SetPartyName(GetPartyData(nowSelect).m_Party.GetPartyName());

			// 合計コスト計算
			int cost = this.PartyCost;

			if(m_PartyCostObj != null)
			{
				StringBuilder sb = new StringBuilder();
				// Cost above the maximum is wrapped in a red rich-text tag, and both numbers are
				// padded to 3 characters. For example, 45 against 40 gives "<color=red>
				// 45</color>/ 40".
				if(cost > m_PartyMaxCost)
				{
						sb.Append("<color=red>");
				}
				sb.Append(cost.ToString().PadLeft(3));
				if(cost > m_PartyMaxCost)
				{
						sb.Append("</color>");
				}
				sb.Append("/");
				sb.Append(m_PartyMaxCost.ToString().PadLeft(3));

				m_PartyCostObj.text = sb.ToString();
			}

			// ボタン切り替え処理
			Action_Ext.Call(OnChangePage);
		}

		public PartyPanelData GetPartyData( int idx )
		{
			// An index out of range gives null rather than throwing.
			if(idx < 0 || idx >= m_ItemList.Count)
			{
				return null;
			}
			return (PartyPanelData)m_ItemList[idx];
		}

		public void SetPartyName( string name ){
			// メンバーデータにも上書き
			SelectParty.m_Party.SetPartyName( name );
			m_PartyNameObj.text = name;
		}

		public string GetPartyName( int PartyIndex ){
			return ((PartyPanelData)m_ItemList[PartyIndex]).m_Party.GetPartyName();
		}

		public EquipWeaponPartyMemberController	GetSelectedPartyChara (){ return SelectParty.GetSelectedMember ();	}

		public void SetPageSignalActive(bool flag)
		{
			m_Signal.gameObject.SetActive(flag);
		}

		protected override void OnClickScrollButton(int addIdx)
		{
			base.OnClickScrollButton(addIdx);
			// After the base moves the page, reselect with scrolling so the name and cost follow
			// the button press.
			SetSelectPartyIdx(m_NowSelect, true, false);
		}

		public void OnClickPartyChara(PartyCharaPanelBase.eButton place)
		{
			if(!ModeToEditActive(m_Mode))	{	return	;	}

			// 未設定は無効
			int charaSlotIndex = ((PartyPanelData)m_ItemList[GetNowSelectDataIdx()]).m_NowSelectedCharaSlotIndex;
			// Ignore slots past the party's member count or the enabled member count; with 3
			// enabled members, slot 3 raises nothing.
			if(charaSlotIndex >= this.SelectParty.m_Party.HowManyPartyMemberAll() || charaSlotIndex >= m_parties.HowManyPartyMemberEnable() )	{	return	;	}

			switch(place)
			{
			case PartyCharaPanelBase.eButton.Chara:		if(OnClickChara != null){ OnClickChara() ; }	break;
			case PartyCharaPanelBase.eButton.Weapon:	if(OnClickWeapon != null){ OnClickWeapon() ; }	break;
			}
		}

		public void OnHoldPartyChara(PartyCharaPanelBase.eButton place)
		{
			if(!ModeToTouchActive(m_Mode))	{	return	;	}

			// A hold cancels any drag in progress before the hold event is raised.
			ForceReleaseDrag();

			switch(place)
			{
			case PartyCharaPanelBase.eButton.Chara:
				if(this.SelectPartyChara != null)
				{
					if(OnHoldChara != null){ OnHoldChara() ; }
				}
				else
				{
					if(OnHoldChara != null){ OnHoldChara() ; }
				}
				break;
			}
		}
	}
}
