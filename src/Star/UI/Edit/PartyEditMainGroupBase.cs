/*
 * Top-level group of the party edit screen. It owns a PartyScroll of parties, maps its own mode
 * onto the scroll's mode, and exposes the scroll's current party and character selection. Setup
 * hands the parties to the scroll, builds the scroll's items and selects the starting party; on
 * the first call only, it also subscribes the UI's handlers to the scroll's page and character
 * events. The selection properties and getters all read through the scroll, so they need Setup to
 * have run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public class PartyEditMainGroupBase : UIGroup
	{
		public enum eMode
		{
			Edit,						// 通常状態
			Quest,					// 出撃画面（出撃メンバ選択状態）
			QuestStart,			// 出撃ボタンを押した後
			View,						// パーティ閲覧モード
			PartyDetail,		// バトルTOPからのパーティ編成。
		}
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
		/// Maps each mode to the PartyScroll mode of the same name; any other value becomes Edit.
		/// </summary>
		public static PartyScroll.eMode ConvertPartyScrolleModeToPartyEditUIBaseeMode(eMode mode)
		{
			switch(mode)
			{
			case eMode.Edit:			return ( PartyScroll.eMode.Edit ) ;
			case eMode.Quest:			return ( PartyScroll.eMode.Quest ) ;
			case eMode.QuestStart:		return ( PartyScroll.eMode.QuestStart ) ;
			case eMode.View:			return ( PartyScroll.eMode.View ) ;
			case eMode.PartyDetail:		return ( PartyScroll.eMode.PartyDetail ) ;
			}

			return ( PartyScroll.eMode.Edit ) ;
		}

		[SerializeField]
		protected PartyScroll m_Scroll;
		[SerializeField]	protected	PartyEditControlPanel	m_ControlPanel	= null ;
		[SerializeField]	protected	PartyEditPartyNamePanel	m_PartyNamePanel	= null ;

		protected eMode m_Mode;

		protected EquipWeaponPartiesController		m_Parties				= null;

		/// <summary>
		/// Set once the first Setup subscribes the UI handlers, so later Setup calls, including
		/// those from Resetup with a null ui, never add the handlers twice or read ui.
		/// </summary>
		protected bool	m_AddScrollCallback = false;

		public virtual void Setup( PartyEditUIBase ui, eMode mode = eMode.Edit, int startPartyIndex = -1, EquipWeaponPartiesController parties=null)
		{
			m_Mode = mode;
			this.m_Parties = parties;
			// Initialize must come before Setup because PartyScroll.Setup reads the parties to
			// size itself and add one item per party; selecting the start party needs those items.
			this.GetScroll().Initialize(parties);
			this.GetScroll().Setup();
			// A start index of -1 picks the last party, because SetSelectPartyIdx wraps negative
			// indices by adding the item count.
			this.GetScroll().SetSelectPartyIdx(startPartyIndex, true, true);
			if(m_AddScrollCallback == false)
			{
				this.GetScroll().OnChangePage += ui.OnChangePage;
				this.GetScroll().OnClickChara += ui.OnClickCharaCallBack;
				this.GetScroll().OnHoldChara += ui.OnHoldCharaCallBack;
				this.GetScroll().OnClickWeapon += ui.OnClickWeaponCallBack;
				m_AddScrollCallback = true;
			}

			if(m_PartyNamePanel != null)
			{
				m_PartyNamePanel.Setup();
			}
		}

		public void Destroy()
		{
			m_Scroll.Destroy();
		}

		public    virtual void	Resetup(){
			// The index is read before RemoveAll empties the scroll's items, since
			// SelectPartyIndex reads the selected item.
			int nowPartyIndex = this.SelectPartyIndex;
			m_Scroll.Refresh();
			this.GetScroll().RemoveAll();
			this.GetScroll().Refresh();
			// Setup then rebuilds the items and reselects the remembered party with an immediate
			// scroll.
			Setup(null, m_Mode, nowPartyIndex, ModeToEditActive(m_Mode)?null:m_Parties);
		}

		/** PartyScrollを更新する. */
		public void RefreshScroll()
		{
			PartyScroll scroll = this.GetScroll();
			if(scroll == null){return;	}

			scroll.Refresh();
		}

		public void ScrollRemoveAll()
		{
			PartyScroll scroll = this.GetScroll();
			if(scroll == null){return;	}

			scroll.RemoveAll();
		}

		public PartyScroll GetScroll()
		{
			return this.m_Scroll;
		}

		public void SetOpenNameChangeButtonInteractive(bool Interactive)
		{
			if(m_PartyNamePanel == null){ return; }
			m_PartyNamePanel.SetTouchInteractive(Interactive);
		}

		public int	HowManyChildPanelAllChildren   (){ return GetScroll().HowManyChildPanelAllChildren   ();	}
		public int	HowManyChildPanelEnableChildren(){ return GetScroll().HowManyChildPanelEnableChildren();	}

		/// <summary>
		/// Null when no scroll is assigned; otherwise it is the member selected in the current
		/// party.
		/// </summary>
		public EquipWeaponPartyMemberController	SelectPartyChara { get { if(m_Scroll == null){ return null; } return m_Scroll.GetSelectedPartyChara(); } }

		public int SelectPartyIndex { get { return this.m_Scroll.SelectPartyIdx;}}
		public long SelectPartyMngID { get { return this.m_Scroll.SelectPartyMngID;}}

		/// <summary>
		/// Both the slot index and the management id return -1 when no character is selected.
		/// </summary>
		public int SelectCharaIndex   { get{ var chara=SelectPartyChara ; return (chara == null) ? -1 :  chara.GetPartySlotIndex( ) ; } }
		public long SelectCharaMngID { get{ var chara=SelectPartyChara ; return (chara == null) ? -1 : chara.GetCharaMngId() ; } }

		public PartyPanelData	GetSelectedPartyData(){ return GetPartyData( GetScroll().SelectPartyIdx ) ; }
		public PartyPanelData	GetPartyData(int idx){ return GetScroll().GetPartyData(idx) ; }

		public string GetSelectedPartyName(){ return GetScroll().PartyName ; }
		public string GetPartyName(int partyIndex){ return GetScroll().GetPartyName(partyIndex) ; }

		#region set系

		/// <summary>
		/// パーティスクロールのEditModeを変える。
		/// </summary>
		/// <param name='mode'>
		/// Mode.
		/// </param>
		protected virtual void SetPartyScrollEditMode(eMode mode)
		{
			GetScroll().SetEditMode(ConvertPartyScrolleModeToPartyEditUIBaseeMode(mode));
		}

		/// <summary>
		/// PartyName設定
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		public void SetPartyName( string name ){ GetScroll().SetPartyName(name); }

		#endregion

		#region event系
		// ボタンイベントのコールバック
		public event System.Action	m_OnClickChara, m_OnHoldChara, m_OnClickWeapon	;
		/// <summary>
		/// These raise the group's own events for whatever is subscribed; they are separate from
		/// the PartyScroll events that Setup wires to the ui.
		/// </summary>
		public void	OnClickCharaCallBack() { if ( m_OnClickChara  != null ) { m_OnClickChara () ; } }
		public void	OnHoldCharaCallBack () { if ( m_OnHoldChara   != null ) { m_OnHoldChara  () ; } }
		public void	OnClickWeaponCallBack(){ if ( m_OnClickWeapon != null ) { m_OnClickWeapon() ; } }

		public virtual  void OnChangePage(){}
		#endregion

	}
}
