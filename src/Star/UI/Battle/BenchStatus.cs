/*
 * Shows one reserve member's card during battle and passes a tap on it to the member-change
 * control. Setup records the slot index. SetupForOpenMemberChange then fills the card from the
 * character database and stores the flags that block a swap. Those same flags decide whether the
 * button is interactable and which notice OnClickCallBack shows, so the card has to be set up
 * before a click reaches it. A click that passes every check hands the slot index to
 * MemberChange.DecideMember.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	//!	控えメンバーのステータス表示.
	public class BenchStatus: MonoBehaviour
	{
		//============================================================
		/**	
		*@brief 初期化処理
		*/
		public void	Setup( int idx )
		{
			// This index is passed back unchanged to MemberChange.DecideMember when this card is
			// chosen.
			m_Idx			= idx;
			m_Transform		= this.gameObject.GetComponent<RectTransform>();
			SetEnableInput( true );
		}

		public void	Destroy()
		{
			// Teardown here covers only the bust image.
			m_BustImage.Destroy();
		}

		public RectTransform	CacheTransform{ get{ return m_Transform; } }

		
		public void	SetupForOpenMemberChange( 
			int charaID, int lv, int maxLv, int currentHp, int maxHp, 
			eElementType elementType, int recast, int recastMax, string nickName,
			string turnOwnerNickName, bool isStateAbnormalIsolation, bool executedMemberChange, bool isTurnOwnerFriend
		)
		{			
			m_TurnOwnerNickName = turnOwnerNickName;
			m_IsStateAbnormalIsolation = isStateAbnormalIsolation;
			m_ExecutedMemberChange = executedMemberChange;
			
			m_IsTurnOwnerFriend = isTurnOwnerFriend;

			m_BustImage.Apply( charaID, BustImage.eBustImageType.Chara );

			// Element, class and rarity icons come from the database entry for charaID, not from
			// the elementType argument.
			CharacterListDB_Param	charaParam = SingletonMonoBehaviour <GameSystem>.Inst.DbMng.CharaListDB.GetParam( charaID );

			m_ElementIcon.Apply( (eElementType)charaParam.m_Element );
			m_ClassIcon.Apply( (eClassType)charaParam.m_Class );
			m_RareStar.Apply( (eRare)charaParam.m_Rare );
			
			m_LvText.text	= lv + " / " + maxLv;
			// The sprite list is indexed by rarity minus two, so a rarity value of 2 picks the
			// first sprite and 3 picks the second.
			m_Frame.sprite = m_FrameSprites[ charaParam.m_Rare-2 ];

			// The gauge fill is the HP ratio; for example, 300 of 1200 gives 0.25.
			m_HPGauge.fillAmount	= (float)currentHp / (float)maxHp;
			m_HPText.text			= "" + currentHp;

			m_RecastValue	= recast;
			
			// A positive recast shows the blocking overlay, and both number layers show the count;
			// recast 2 displays 2.
			if (m_RecastValue > 0)
			{
				m_ChangeDisable.SetActive(true);

				m_ImageNumbersBase.gameObject.SetActive(true);
				m_ImageNumbers.gameObject.SetActive(true);

				m_ImageNumbersBase.SetValue(m_RecastValue);
				m_ImageNumbers.SetValue(m_RecastValue);
			}
			else
			{
				m_ChangeDisable.SetActive(false);

				m_ImageNumbersBase.gameObject.SetActive(false);
				m_ImageNumbers.gameObject.SetActive(false);
			}

			// Any one of these conditions disables the button; OnClickCallBack checks the same
			// stored flags again to choose its notice.
			if( m_RecastValue > 0 
				|| m_IsStateAbnormalIsolation 
				|| m_ExecutedMemberChange
				|| m_IsTurnOwnerFriend
			  )
			{//操作不能状態
				m_Button.Interactable = false;
			}
			else
			{
				m_Button.Interactable = true;
			}
		}

		public void	SetEnableRender( bool flg )
		{
			this.gameObject.SetActive( flg );
		}

		public void	SetEnableInput( bool flag )
		{
			m_IsEnableInput = flag;
		}
		
		public void	OnClickCallBack()
		{
			// This input gate is separate from button interactivity; Setup turns it on.
			if( !m_IsEnableInput )
			{//入力はない
				return;
			}

			// The checks run in a fixed order, so when several apply only the first notice
			// appears; a friend character that has also already swapped reports the friend notice.
			if( m_IsTurnOwnerFriend )
			{
				//友達貸出のキャラクターを交代しようしています
				string	text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.BattleNoticeFriendCantUseMemberChange );
				m_UI.GetBattleMessage().SetMessage( text );
				return;
			}

			if( m_ExecutedMemberChange )
			{
				//交代はすでに実行済みです
				string	text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon( eText_CommonDB.BattleNoticeExecutedMemberChange );
				m_UI.GetBattleMessage().SetMessage( text );
				return;
			}

			if (m_IsStateAbnormalIsolation)
			{
				//{0}は隔離状態のため交代ができません
				string	text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeIsolation, new object[] { m_TurnOwnerNickName });
				m_UI.GetBattleMessage().SetMessage( text );
				return;
			}

			// Recast blocks the swap without a notice, since the card already shows the count.
			if( m_RecastValue > 0 )
			{
				//交代できない状態
				return;
			}
			
			// Reaching this line means none of the blocking conditions held.
			m_MemberChange.DecideMember( m_Idx );
		}
		
		
		[SerializeField]
		protected BustImage	m_BustImage = null;
		//フレーム
		[SerializeField]
		private Image		m_Frame = null;
		//フレーム用スプライトリスト(順番はレアリティと対応)
		[SerializeField]
		private Sprite[]	m_FrameSprites = null;
		//エレメントアイコン
		[SerializeField]
		private ElementIcon	m_ElementIcon = null;
		//クラスアイコン
		[SerializeField]
		private ClassIcon	m_ClassIcon = null;
		//レアリティ
		[SerializeField]
		private RareStar	m_RareStar = null;
		//Lvテキスト
		[SerializeField]
		private Text		m_LvText = null;
		//HPゲージ
		[SerializeField]
		private Image		m_HPGauge = null;
		//HPテキスト
		[SerializeField]
		private Text		m_HPText = null;

		//入れ替えアイコン
		[SerializeField]
		private	MemberChange	m_MemberChange = null;
		
		//Chage不可アイコン(入れ替え不能時)
		[SerializeField]
		private GameObject	m_ChangeDisable = null;
		//Chage不能時リキャストカウント
		[SerializeField]
		private ImageNumbers	m_ImageNumbersBase = null;
		/// <summary>
		/// Second number layer; it is always given the same value as m_ImageNumbersBase.
		/// </summary>
		[SerializeField]
		private ImageNumbers	m_ImageNumbers = null;

		[SerializeField]
		private BattleUI	m_UI = null;
		[SerializeField]
		private CustomButton	m_Button = null;

		private int		m_Idx		= 0;
		/// <summary>
		/// Recast from the last setup; a positive value blocks the swap.
		/// </summary>
		private int		m_RecastValue	= 0;
		private int		m_RecastMax		= 0;

		private bool	m_IsStateAbnormalIsolation = false;
		private bool	m_ExecutedMemberChange = false;

		// ターン実行者が仲間キャラかを格納
		private bool m_IsTurnOwnerFriend = false;

		private	RectTransform	m_Transform = null;

		/// <summary>
		/// Stays false until Setup runs, so clicks before that are ignored.
		/// </summary>
		private bool m_IsEnableInput;

		//{0}は隔離状態のため交代ができません
		private	string	m_TurnOwnerNickName;
	}
};
