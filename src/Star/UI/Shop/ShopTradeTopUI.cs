/*
 * Shows the shop's top menu with three main buttons: trade, limited trade and sell. It reports
 * which button was pressed through SelectButton and OnClickMainButton. PlayIn first switches the
 * background and waits in BGLoad until loading ends. Only then do the animation players start and
 * the main group open, and Update moves on to Idle once all of them have finished. PlayOut closes
 * the menu, and IsMenuEnd turns true after the close animations end.
 */
using System;
using UnityEngine;
using Star.UI.BackGround;

namespace Star.UI.Shop
{	
	/// <summary>
	/// ショップトップUI.
	/// </summary>
	public class ShopTradeTopUI : MenuUIBase
	{
		/// <summary>
		/// The button index passed to OnClickMainButtonCallBack is cast straight to this enum, so
		/// 0, 1 and 2 must match the button order.
		/// </summary>
		public enum eMainButton
		{
			None = -1,
			Trade,			// 交換
			Limit,			// 限定交換
			Sale,			// 売却
		}

		private enum eStep
		{
			Hide = 0,
			BGLoad,
			In,
			Idle,
			Out,
			End,
		}

		public eMainButton SelectButton
		{
			get { return m_SelectButton; }
		}

		public event Action OnClickMainButton;

		/// <summary>
		/// Only enables or disables the limited-trade button. If GameSystem is unavailable, the
		/// button keeps its current state.
		/// </summary>
		public void Setup(bool existLimitTrade)
		{
			if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			m_LimitButton.Interactable = existLimitTrade;
		}
		
		void Update()
		{
			switch (m_Step)
			{
				case eStep.Hide:
					break;

				// Moves on to In only after every background has stopped loading. This stops the
				// entrance animations from starting over a background that is still loading.
				case eStep.BGLoad:
					if (!SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
					{
						ChangeStep(eStep.In);
					}
					break;

				// Idle needs every animation player to have left STATE_IN and the main group to
				// have finished opening.
				case eStep.In:
					{
						bool isPlayEnd = true;
						for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
						{
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
							{
								isPlayEnd = false;
								break;
							}
						}

						if (!m_MainGroup.IsDonePlayIn)
						{
							isPlayEnd = false;
						}

						if (isPlayEnd)
						{
							ChangeStep(eStep.Idle);
						}
					}
					break;

				case eStep.Idle:
					break;

				case eStep.Out:
					{
						bool isPlayEnd = true;
						for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
						{
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
							{
								isPlayEnd = false;
								break;
							}
						}

						if (!m_MainGroup.IsDonePlayOut)
						{
							isPlayEnd = false;
						}

						if (isPlayEnd)
						{
							ChangeStep(eStep.End);
						}
					}
					break;

				case eStep.End:
					break;
			}
		}

		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch (m_Step)
			{
				case eStep.Hide:
					this.SetEnableInput(false);
					this.gameObject.SetActive(false);
					break;

				case eStep.BGLoad:
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
					SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Trade);
					break;

				// Here the animation players start at the switch to In rather than in PlayIn, so
				// they begin only after the background load.
				case eStep.In:
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
					for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
					{
						m_AnimUIPlayerArray[i].PlayIn();
					}
					m_MainGroup.Open();
					break;

				case eStep.Idle:
					this.gameObject.SetActive(true);
					this.SetEnableInput(true);
					break;

				case eStep.Out:
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
					m_MainGroup.Close();
					break;

				case eStep.End:
					this.SetEnableInput(false);
					break;
			}
		}

		/// <summary>
		/// Starts at BGLoad, which calls the background change. Update then carries the menu on to
		/// In.
		/// </summary>
		public override void PlayIn()
		{
			ChangeStep(eStep.BGLoad);
		}

		public override void PlayOut()
		{
			ChangeStep(eStep.Out);

			for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		/// <summary>
		/// The selection is stored before the event is raised, so handlers can read SelectButton to
		/// see which button was pressed.
		/// </summary>
		public void OnClickMainButtonCallBack(int btn)
		{
			m_SelectButton = (eMainButton)btn;
			Action_Ext.Call(OnClickMainButton);
		}

		eStep m_Step = eStep.Hide;

		[SerializeField]
		AnimUIPlayer[] m_AnimUIPlayerArray = null;

		[SerializeField]
		UIGroup m_MainGroup = null;

		[SerializeField]
		CustomButton m_LimitButton = null;

		eMainButton m_SelectButton = eMainButton.None;
	}
}
