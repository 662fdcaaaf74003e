/*
 * Runs the character selection for the group attack. Setup wires each cut-in button's click and
 * hold events here. SetCharacter fills the buttons for the formed members, and SetSelectableMax
 * greys out the gauge stars beyond the allowed count. Clicks toggle a character in or out of
 * m_SelectOrder, a three-slot list kept packed from the front, so the button numbers follow pick
 * order. Holds show that character's skill description instead. The decide and cancel buttons
 * raise OnDecideTogether and OnCancelTogether. GetSelectOrderJoin and GetSelectOrderCharaIDs read
 * the picks back in order.
 */
namespace Star.UI.Battle {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;	// for List<int>
	using System;

    /// <summary>
    /// キラりんジャンプのキャラ選択のUIクラス.
    /// </summary>
    public class TogetherSelect : UIGroup  {
		//==========================================================================
		// consting.
		//==========================================================================
		//==========================================================================
		// property method
		//==========================================================================
		/// <summary>
		/// キャラを決めたイベント.
		/// </summary>
		public event Action<BattleDefine.eJoinMember>	OnDecideMember;
		/// <summary>
		/// 決定ボタンを押したイベント.
		/// </summary>
		public event Action								OnDecideTogether;
		/// <summary>
		/// キャンセルボタンを押したイベント.
		/// </summary>
		public event Action								OnCancelTogether;

		//==========================================================================
		// private/protected variable.
		//==========================================================================
		[SerializeField]
		private TogetherCutInButton[]	m_CutInButtons			 = null;

		[SerializeField]
		private CustomButton			m_DecideButton			 = null;

		[SerializeField]
		private UIGroup					m_DescriptWindow		 = null;
		[SerializeField]
		private Text					m_DescriptNameText		 = null;
		[SerializeField]
		private Text					m_DescriptText			 = null;
		[SerializeField]
		private CustomButton			m_DescriptCancelImage	 = null;

		// ゲージの星のカラーグループ.
		[SerializeField]
		private ColorGroup[]			m_GaugeStars			 = null;

		[SerializeField]
		private GameObject[]			m_GaugeStarEffects		 = null;

		[SerializeField]
		private Animation				m_LabelAnim				 = null;

		[SerializeField]
		private OrderTogetherFrame		m_RainbowScrAnim		 = null;

		/// <summary>
		/// Index of the first empty slot in m_SelectOrder, and so the number the next picked button
		/// gets. It equals the array length, 3, when every slot is full.
		/// </summary>
		private int						m_SelectingNumber		 = 0;

		// [0] に選んだキャラが入る.
		private int[]					m_SelectOrder			 = null;

		// [n] に[n]キャラのID,elementが入る. 
		private BattleDefine.eJoinMember[]	m_JoinMembers		 = null;
		/// <summary>
		/// Button slot i maps to m_CharaIDs[i] and m_JoinMembers[i]. Both arrays are stored as
		/// passed, not copied.
		/// </summary>
		private int[]					m_CharaIDs				 = null;
		private int[]					m_SkillIDs				 = null;

		/// <summary>
		/// Picks allowed before further picks are refused. Set by SetSelectableMax and never more
		/// than three slots' worth in use.
		/// </summary>
		private int						m_SelectableMax			 = 3;

		//==========================================================================
		//  public/internal variable.
		//==========================================================================
		/// <summary>
		/// 選択し終わったかどうか.
		/// </summary>
		public bool IsSelectEnd() {

			return ( this.IsDonePlayOut );
		}

		//==========================================================================
		// Mono.
		//==========================================================================
		/// <summary>
		/// Setup.
		/// </summary>
		public void Setup(){

			// 初期化.
			m_SelectOrder	= new int[3];
			// -1 marks an empty slot throughout this class.
			for( int i=0; i<3; i++ ) {
				m_SelectOrder[i] = -1;
			}

			for( int i=0; i<m_CutInButtons.Length; i++ ) {
				m_CutInButtons[i].Setup( i );
				m_CutInButtons[i].OnClickButton +=	OnPressCallBack;
				m_CutInButtons[i].OnHoldButton	+=	OnHoldCallBack;
			}

			// 消しとく.
			m_DescriptCancelImage.gameObject.SetActive( false );
			// Stays hidden until opened.
			this.gameObject.SetActive( false );
		}

		/// <summary>
		/// キャラを選ぶ前の一旦設定.
		/// </summary>
		/// <param name="charaIDs"> 編成しているキャラのID. </param>
		/// <param name="elements"> キャラの編成している属性. </param>
		/// <param name="skillIDs"> キラりん技の番号. </param>
		/// <param name="join"> 編成しているか. </param>
		public void SetCharacter( int[] charaIDs, eElementType[] elements, int[] skillIDs, BattleDefine.eJoinMember[] join ){
			m_CharaIDs		= charaIDs;
			// Skill IDs are copied into an array sized to the buttons, and DispDescript reads them
			// by button index.
			m_SkillIDs		= new int[m_CutInButtons.Length];
			m_JoinMembers	= join;

			// 編成しているキャラを代入.
			for( int i=0; i<m_CutInButtons.Length; i++ ) {

				// 編成していない枠は非表示にする.
				if( i >= join.Length ) {
					// Buttons past the member count are hidden. charaIDs, elements and skillIDs
					// must be at least as long as join.
					m_CutInButtons[i].GameObject.SetActive( false );
				} else {
					m_CutInButtons[i].GameObject.SetActive( true );
					m_CutInButtons[i].SetChara( charaIDs[i] );
					m_CutInButtons[i].SetCharaElement( elements[i] );
					m_SkillIDs[i] = skillIDs[i];
				}
			}
		}

		/// <summary>
		/// 選択数の設定.
		/// </summary>
		/// <param name="max"> 選択可能回数. </param>
		public void SetSelectableMax( int max ) {
			m_SelectableMax = max;
			for( int i=0; i<m_GaugeStars.Length; i++ ) {
				// Star i keeps its colour while i < max. For example, max 2 leaves stars 0 and 1
				// and greys star 2.
				if( i <= max - 1 ) {
					m_GaugeStars[i].RevertColor();
				} else {
					m_GaugeStars[i].ChangeColor( Color.gray, ColorGroup.eColorBlendMode.Mul, 1 );
				}
			}
		}

		/// <summary>
		/// 入力をとれるようにして、選択番号を0に戻す.
		/// </summary>
		public void ResetSelectOrder() {
			// ボタンを0に戻す.
			for( int i=0; i<m_CutInButtons.Length; i++ ) {
				m_CutInButtons[i].SetNumber( -1 );
			}
			m_SelectingNumber = 0;

			//戻す
			for( int i = 0; i<3; i++ ) {
				m_SelectOrder[i]			= -1;
			}
		}

		/// <summary>
		/// 開く.
		/// </summary>
		public override void Open() {
			base.Open();

			// ボタンを画面外から出す.演出.
			for( int i=0; i<m_CutInButtons.Length; i++ ) {
				// Until SetCharacter supplies members, no button plays its entry animation.
				if( m_JoinMembers == null ) {
					break;
				}

				if( i < m_JoinMembers.Length ) {
					// キャラ数１一人しかいないときplayを呼ぶと止まる.
					m_CutInButtons[i].Play();
				}
			}

			// Picks kept from an earlier open restart their star effects and re-enable the decide
			// button.
			bool isDecide = false;
			for( int i=0; i<m_SelectOrder.Length; i++ ) {
				if( m_SelectOrder[i] != -1) {
					m_GaugeStarEffects[i].SetActive( true );
					Animation anim = m_GaugeStarEffects[i].GetComponent<Animation>();
					anim.Stop();
					anim.Play();

					isDecide = true;

				} else {
					m_GaugeStarEffects[i].SetActive( false );
				}
			}

			// The label and rainbow animations stay frozen at the start until SelectChara sees a
			// pick.
			m_LabelAnim[m_LabelAnim.clip.name].normalizedTime = 0f;
			m_LabelAnim[m_LabelAnim.clip.name].speed = 0f;
			m_RainbowScrAnim.SetSpeed( 0f );

			m_DecideButton.Interactable = isDecide;
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public override void Close() {
			base.Close();
		}

		/// <summary>
		/// キャラを閉じたときに全部の表示を閉じる.
		/// </summary>
		public void Destroy() {
			// キラりんのキャラ解除.
			for( int i=0; i<m_CutInButtons.Length; i++ ) {
				m_CutInButtons[i].SetChara( -1 );
			}
		}

		/// <summary>
		/// selectOrderとjoinMemberを合わせて順番どおりのメンバーを返す.
		/// </summary>
		public List<BattleDefine.eJoinMember> GetSelectOrderJoin(){

			List<BattleDefine.eJoinMember> selectMembers = new List<BattleDefine.eJoinMember>();

			// 選んだ順に詰める
			for( int i=0; i<m_SelectOrder.Length; i++ ) {
				// 何も選んでいないときは処理しない.
				if( m_SelectOrder[i] == -1 ) {
					// Picks are packed from the front, so the first -1 ends the list.
					break ;
				}
				selectMembers.Add( m_JoinMembers[m_SelectOrder[i]] );
			}

			return selectMembers;
		}

		/// <summary>
		/// selectOrderとCharaIDを合わせて順番どおりのIDを返す.
		/// </summary>
		public List<int> GetSelectOrderCharaIDs(){

			List<int> selectCharaIDs = new List<int>();

			// 選んだ順に詰める.
			for( int i=0; i<m_SelectOrder.Length; i++ ) {
				// 何も選んでいないときは処理しない.
				if( m_SelectOrder[i] == -1 ) {
					break ;
				}
				selectCharaIDs.Add( m_CharaIDs[m_SelectOrder[i]] );
			}

			return selectCharaIDs;
		}

		/// <summary>
		/// ボタンを押したときのコールバック関数.
		/// </summary>
		public void OnPressCallBack( int idx ) {
			// ボタン中は実行しないようにする.
			if( !IsIdle() ) {
				return ;
			}

			// 説明表示時は、説明隠し.
			if( m_DescriptWindow.isActiveAndEnabled ) {
				// A click while the description is shown only closes it and never selects.
				CancelDescript();
				return ;
			}

			SelectChara( idx );
			// OnDecideMember fires for every click that gets here, including deselects and picks
			// refused at the limit.
			OnDecideMember.Call( m_JoinMembers[idx] );
		}

		/// <summary>
		/// キャラの選択.
		/// </summary>
		public void SelectChara( int idx ) {

			// 選択してないとき、選択状態にする.
			if( m_CutInButtons[idx].GetNumber() == -1 ) {

				// 元からselectMaxに達してたら何もしない.
				if( m_SelectableMax <= m_SelectingNumber ) {
					// At the limit, clicking an unpicked button does nothing: no sound, flash or
					// state change.
					return ;
				}
				GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_DECISION );
				
				m_CutInButtons[idx].SetNumber( m_SelectingNumber );
				// The button's number and its slot in the order are the same index.
				m_SelectOrder[m_SelectingNumber] = idx;

				// 空きがなければ全て選択済み.
				m_SelectingNumber = m_SelectOrder.Length;

				// 空いている配列.
				for( int i = 0; i < 3; i++ ) {
					// The scan sets m_SelectingNumber to the first free slot. If none is free it
					// stays at 3.
					if( m_SelectOrder[i] == -1 ) {
						m_SelectingNumber = i;
						break;
					}
				}
			} else {

				// すでに選択してあるときは選択を解除する.
				GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_CANCEL );
				// Clearing a pick can leave a gap. For example, removing number 1 from [4, 2, 5]
				// gives [4, -1, 5], which the loop below closes.
				m_SelectOrder[m_CutInButtons[idx].GetNumber()] = -1;
				m_CutInButtons[idx].SetNumber( -1 );

				// 空いている配列.
				for( int i = 0; i < 3; i++ ) {
					if( m_SelectOrder[i] == -1 ) {
						m_SelectingNumber = i;
						break;
					}
				}
			}

			m_CutInButtons[idx].Flash();

			// ナンバーの表示を順に並び変える.
			for( int i = 0; i < m_SelectOrder.Length; i++ ) {
				// 若い値に置き換える.
				if( m_SelectOrder[i] == -1 ) {
					// Shifts later picks down one slot and renumbers their buttons, so [4, -1, 5]
					// becomes [4, 5, -1] and button 5 shows 1.
					for( int j = i; j < m_SelectOrder.Length - 1; j++ ) {
						// 置き換える次の要素が空だった時置き換えない.
						if( m_SelectOrder[j + 1] != -1 ) {
							m_CutInButtons[m_SelectOrder[j + 1]].SetNumber( j );
						}
						m_SelectOrder[j] = m_SelectOrder[j + 1];
					}
					m_SelectOrder[m_SelectOrder.Length - 1] = -1;	// 一番最後の文が空だったら文字が重複するので空にする.
				}

				// After packing, the first empty slot is the next number to give out.
				if( m_SelectOrder[i] == -1 ) {
					m_SelectingNumber = i;
					break;
				}
			}

			// ゲージワイプを1番目で止める
			bool isDecide = false;

			// Each occupied slot restarts its star effect from the beginning; empty slots hide
			// theirs.
			for( int i=0; i<m_SelectOrder.Length; i++ ) {
				// 選ばれてる数分の演出を開始.
				if( m_SelectOrder[i] != -1 ) {
					m_GaugeStarEffects[i].SetActive( true );
					Animation anim = m_GaugeStarEffects[i].GetComponent<Animation>();
					anim.Stop();
					anim.Play();

					isDecide = true;

				}
				// それ以外は消す.
				else {
					m_GaugeStarEffects[i].SetActive( false );
				}
			}

			// 一ボタン以上押されたら動く.
			if( isDecide ) {
				// With at least one pick the label and rainbow run. With none they are rewound and
				// frozen, and decide is disabled.
				m_LabelAnim[m_LabelAnim.clip.name].speed = 1f;
				m_LabelAnim.Play();
				m_RainbowScrAnim.SetSpeed( 1f );
			}
			// ボタンがすべて押されていないとき動かさない.
			else {
				m_LabelAnim[m_LabelAnim.clip.name].normalizedTime = 0f;
				m_LabelAnim[m_LabelAnim.clip.name].speed = 0f;
				m_RainbowScrAnim.SetSpeed( 0f );
			}

			m_DecideButton.Interactable = isDecide;
		}

		/// <summary>
		/// ボタンを長押ししたときのコールバック.
		/// </summary>
		public void OnHoldCallBack( int idx ) {
			// 説明画面を表示する.
			DispDescript( idx );
		}

		/// <summary>
		/// 説明表示.
		/// </summary>
		public void DispDescript( int idx ) {
			
			// Opens the window only if it is not already opening or open. Holding another button
			// just swaps the text and which button stays undarkened.
			if( !m_DescriptWindow.IsOpenOrIn() ) {
				m_DescriptWindow.Open();
			}

			m_DescriptCancelImage.gameObject.SetActive( true );

			// The skill is looked up by button index through the IDs saved in SetCharacter.
			m_DescriptNameText.text = GameSystem.Inst.DbMng.SkillListDB_PL.GetParam( m_SkillIDs[idx] ).m_SkillName;
			m_DescriptText.text = GameSystem.Inst.DbMng.SkillListDB_PL.GetParam( m_SkillIDs[idx] ).m_SkillDetail;

			for( int i=0; i<m_CutInButtons.Length; i++ ) {
				m_CutInButtons[i].SetEnableDark( i != idx );
			}
		}

		/// <summary>
		/// 説明表示やめる.
		/// </summary>
		public void CancelDescript(){
			m_DescriptWindow.Close();
			m_DescriptCancelImage.gameObject.SetActive( false );

			for( int i=0; i<m_CutInButtons.Length; i++ ) {
				m_CutInButtons[i].SetEnableDark( false );
			}
		}

		// ここより下、キラりんボタンじゃないボタンのところ//
		/// <summary>
		/// 決定を押したときのコールバック.
		/// </summary>
		public void OnClickDecideCallBack() {
			if( !IsIdle() ) {
				return ;
			}

			// Listeners are told before input is turned off and the description closed.
			OnDecideTogether.Call();

			// 入力を受け付けない.
			SetEnableInput( false );
			CancelDescript();

			// Plays the decide sound only after the idle check passes.
			GameSystem.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_KIRARAJUMP_DECISION );
		}

		/// <summary>
		/// きらりんボタンを表示させるまで戻るときの処理.
		/// </summary>
		public void OnClickCancelCallBack() {
			// Unlike decide, cancel has no idle check, so it runs even while the UI is not idle.
			OnCancelTogether.Call();
			CancelDescript();
			Close();
		}
    }
}
