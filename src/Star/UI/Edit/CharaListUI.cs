/*
 * Shows the character list and hands the user's pick back to its caller. A mode setter clears the
 * previous selection, keeps party and member indices where the mode has them, and configures the
 * scroll; Setup sets the global scene header and subscribes to the list window's chara and remove
 * clicks. PlayIn plays the animations in and opens the window, and Update moves to Idle once no
 * animation is still playing in. A click records the button and id and calls PlayOut, after which
 * Update reaches End and the caller reads SelectButton, SelectCharaMngID, PartyIndex and
 * MemberIndex.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using Star;
using Star.UI.CharaList;

namespace Star.UI.Edit
{
	/// <summary>
	/// キャラクタ一覧UI.
	/// </summary>
	public class CharaListUI : MenuUIBase
	{
		public enum eButton
		{
			None = -1,
			Chara,
			CharaHold,
			Remove,
		}
		
		public enum eMode
		{
			View,
			PartyEdit,
			Upgrade,
			LimitBreak,
			Evolution,
		}

		// Step.
		private enum eStep
		{
			Hide = 0,
			In,			// イン演出.
			Idle,		// 待機中.
			Out,		// アウト中.
			Window,
			End,		// 終了.
			Num,
		}

		private eStep m_Step = eStep.Hide;

		[SerializeField]
		private CharaListScroll m_Scroll;

		[SerializeField]
		private AnimUIPlayer[] m_AnimUIPlayerArray;

		[SerializeField]
		private CharaListWindow m_CharaListGroup;

		/// <summary>
		/// None until a click callback runs; every mode setter resets it.
		/// </summary>
		private eButton m_SelectButton = eButton.None;

		// 選択時データ.
		private long m_SelectCharaMngID = -1L;
		private int m_PartyIndex = -1;
		private int m_MemberIndex = -1;

		//================================================================
		// アクセサ.
		//================================================================
		public eButton SelectButton { get { return m_SelectButton; } }

		public long SelectCharaMngID { get { return m_SelectCharaMngID; } }
		public int PartyIndex { get { return m_PartyIndex; } }
		public int MemberIndex { get { return m_MemberIndex; } }
		
		void Start()
		{
		}

		public void SetViewMode()
		{
			m_SelectButton = eButton.None;
			m_SelectCharaMngID = -1L;
			m_PartyIndex = -1;
			m_MemberIndex = -1;

			m_Scroll.SetViewMode();
		}

		public void SetPartyEditMode(int partyIndex, int memberIndex)
		{
			m_SelectButton = eButton.None;
			m_SelectCharaMngID = -1L;
			m_PartyIndex = partyIndex;
			m_MemberIndex = memberIndex;

			m_Scroll.SetPartyEditMode(partyIndex, memberIndex);
		}

		/// <summary>
		/// Support indices are kept in the same PartyIndex and MemberIndex fields that party edit
		/// uses.
		/// </summary>
		public void SetSupportEditMode(int supportPartyIndex, int supportMemberIndex)
		{
			m_SelectButton = eButton.None;
			m_SelectCharaMngID = -1L;
			m_PartyIndex = supportPartyIndex;
			m_MemberIndex = supportMemberIndex;

			m_Scroll.SetSupportEditMode(supportPartyIndex, supportMemberIndex);
		}

		public void SetUpgradeMode( )
		{
			m_SelectButton = eButton.None;
			m_SelectCharaMngID = -1L;
			m_PartyIndex = -1;
			m_MemberIndex = -1;

			m_Scroll.SetUpgradeMode();
		}

		public void SetEvolutionMode( )
		{
			m_SelectButton = eButton.None;
			m_SelectCharaMngID = -1L;
			m_PartyIndex = -1;
			m_MemberIndex = -1;

			m_Scroll.SetEvolutionMode();
		}

		public void SetLimitBreakMode( )
		{
			m_SelectButton = eButton.None;
			m_SelectCharaMngID = -1L;
			m_PartyIndex = -1;
			m_MemberIndex = -1;

			m_Scroll.SetLimitBreakMode();
		}

		public void Setup()
		{
			if(GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}
			
			GameSystem.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.CharaList);

			// Handlers are added with +=, so each Setup call adds another subscription.
			m_CharaListGroup.OnClickChara += OnClickCharaIconCallBack;
			m_CharaListGroup.OnClickRemove += OnClickRemoveIconCallBack;
		}

		// Update is called once per frame
		void Update()
		{
			switch(m_Step)
			{
				case eStep.Hide:
				{
				}
				break;

				case eStep.In:
				{
					bool is_end = true;
					// In ends as soon as no AnimUIPlayer is in its in state; the list window's
					// opening is not waited on.
					for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
					{
						if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
						{
							is_end = false;
							break;
						}
					}

					if(is_end)
					{
						this.ChangeStep(eStep.Idle);
					}
				}
				break;

				case eStep.Idle:
				{
				}
				break;

				case eStep.Out:
				{
					// Out ends once no AnimUIPlayer is still in its out state; then End enables
					// IsMenuEnd.
					bool is_end = true;
					for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
					{
						if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
						{
							is_end = false;
							break;
						}
					}
					if(is_end)
					{
						this.ChangeStep(eStep.End);
					}
				}
				break;

				case eStep.End:
				{
				}
				break;
			}
		}
		
		private void ChangeStep(eStep step)
		{
			m_Step = step;
			switch(step)
			{
				case eStep.Hide:
				{
					this.SetEnableInput(false);
					this.gameObject.SetActive(false);
				}
				break;

				case eStep.In:
				{
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
				}
				break;

				case eStep.Idle:
				{
					this.gameObject.SetActive(true);
					this.SetEnableInput(true);
				}
				break;

				case eStep.Out:
				{
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
				}
				break;

				case eStep.End:
				{
					this.SetEnableInput(false);
				}
				break;

				// Window only re-enables input; Update has no case for it, so the step stays until
				// changed again.
				case eStep.Window:
				{
					this.SetEnableInput(true);
				}
				break;
			}
		}
		
		//================================================================
		// UIMenuBase継承.
		//================================================================
		
		public override void PlayIn()
		{
			this.ChangeStep(eStep.In);
			for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayIn();
			}

			m_CharaListGroup.Open();
		}

		public override void PlayOut()
		{
			this.ChangeStep(eStep.Out);
			for(int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}

			GameSystem.Inst.GlobalUI.CloseSceneInfo();

			m_CharaListGroup.Close();
		}
		
		//================================================================
		// UIMenuBase継承.
		//================================================================

		public override bool IsMenuEnd() { return m_Step == eStep.End; }
		

		/// <summary>
		/// Base teardown runs before the scroll is destroyed.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			m_Scroll.Destroy();
		}
		
		//================================================================
		// GUIのイベント.
		//================================================================

		/// <summary>
		/// キャラ絵クリック時.
		/// </summary>
		public void OnClickCharaIconCallBack(long charaMngID)
		{
			// Example: after SetPartyEditMode(1, 3), clicking chara id 42 leaves SelectButton
			// Chara, SelectCharaMngID 42, PartyIndex 1 and MemberIndex 3.
			m_SelectButton = eButton.Chara;
			m_SelectCharaMngID = charaMngID;
			this.PlayOut();
		}

		/// <summary>
		/// 「外す」ボタンクリック時.
		/// </summary>
		public void OnClickRemoveIconCallBack()
		{
			// The id is left unchanged, so after a mode setter SelectCharaMngID stays -1, while
			// PartyIndex and MemberIndex keep the slot given to that setter.
			m_SelectButton = eButton.Remove;
			this.PlayOut();
		}
	}
}
