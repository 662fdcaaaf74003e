/*
 * Drives the build menu's top screen through a step machine. PlayIn starts a background load;
 * Update waits for it, then plays the parts in and opens the main group, and enables input once
 * all of them have finished. PlayOut closes the group and plays the parts out, and IsMenuEnd
 * reports true once both are done. A main button press stores its index as SelectButton before
 * raising OnClickMainButton, so listeners read the choice from the property.
 */
using System;
using UnityEngine;
using Star.UI.Global;
using Star.UI.BackGround;

namespace Star.UI.Shop
{
	/// <summary>
	/// BUILDトップ画面のUI
	/// </summary>
	public class ShopBuildTopUI : MenuUIBase
	{
		//================================================================================
		// 定数
		//================================================================================
		public enum eMainButton
		{
			/// <summary>
			/// None until a button is pressed. The other values match the int passed by the button
			/// callback, with Buy as 0.
			/// </summary>
			None = -1,

			Buy = 0,
			Sale,
			LimitExtend,
			LimitExtendTown
		}

		private enum eStep
		{
			/// <summary>
			/// Steps run in order Hide, BGLoad, In, Idle, Out, End. ChangeStep applies each step's
			/// entry actions, and Update decides when to leave the step.
			/// </summary>
			Hide,
			BGLoad,
			In,
			Idle,
			Out,
			End
		};

		//================================================================================
		// メンバ変数(Editor)
		//================================================================================
		[SerializeField] AnimUIPlayer[]   m_AnimUIPlayerArray;
		[SerializeField] UIGroup          m_MainGroup;

		//================================================================================
		// メンバ変数(Public)
		//================================================================================
		public event Action OnClickMainButton;

		//================================================================================
		// メンバ変数(Private)
		//================================================================================
		private eStep   m_Step;
		private eMainButton m_SelectButton = eMainButton.None;
		private Action<bool> m_SavedBackButtonCallBack;
		
		//================================================================================
		// プロパティ
		//================================================================================
		public eMainButton SelectButton
		{
			get { return m_SelectButton; }
		}

		//================================================================================
		// 関数(Public)
		//================================================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup()
		{
			// GameSytemが無い場合はダメ
			if (GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			GameSystem.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Back);
		}

		//================================================================================
		// 関数(Private)
		//================================================================================
		private void Update()
		{
			switch (m_Step)
			{
				case eStep.Hide:
				{
				}
				break;
				case eStep.BGLoad:
				{
					// Stays in this step until the background manager has nothing loading.
					if (!GameSystem.Inst.BackGroundManager.IsLoadingAny())
					{
						ChangeStep(eStep.In);
					}
				}
				break;
				case eStep.In:
				{
					bool isStepEnd = true;

					// 各UI部品のアニメーションが終わったか
					for (int i = 0;i < m_AnimUIPlayerArray.Length;i++)
					{
						// Any part still in its in-animation holds the step; parts in any other
						// state count as done.
						if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
						{
							isStepEnd = false;
							break;
						}
					}

					// メイングループの制御
					if (!m_MainGroup.IsDonePlayIn)
					{
						isStepEnd = false;
					}

					if (isStepEnd)
					{
						ChangeStep(eStep.Idle);
					}
				}
				break;
				case eStep.Idle:
				{
				}
				break;
				case eStep.Out:
				{
					bool isStepEnd = true;

					// 各UI部品のアニメーションが終わったか
					for (int i = 0;i < m_AnimUIPlayerArray.Length;i++)
					{
						if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
						{
							isStepEnd = false;
							break;
						}
					}

					// メイングループの制御
					if (!m_MainGroup.IsDonePlayOut)
					{
						isStepEnd = false;
					}

					if (isStepEnd)
					{
						ChangeStep(eStep.End);
					}
				}
				break;
				case eStep.End:
				{
				}
				break;
			}
		}

		/// <summary>
		/// Sets the step, then runs its entry actions at once. Only Idle enables input; every other
		/// step turns it off.
		/// </summary>
		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch (m_Step)
			{
				case eStep.Hide:
				{
					SetEnableInput(false);
					this.gameObject.SetActive(false);
				}
				break;
				case eStep.BGLoad:
				{
					this.gameObject.SetActive(true);
					SetEnableInput(false);

					// BG設定
					GameSystem.Inst.BackGroundManager.Change(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Build, true);
				}
				break;
				case eStep.In:
				{
					this.gameObject.SetActive(true);
					SetEnableInput(false);

					// 各UI部品をアニメーションインさせる
					for (int i = 0;i < m_AnimUIPlayerArray.Length;i++)
					{
						m_AnimUIPlayerArray[i].PlayIn();
					}

					// Update tracks the group's in-play through IsDonePlayIn.
					m_MainGroup.Open();
				}
				break;
				case eStep.Idle:
				{
					this.gameObject.SetActive(true);
					SetEnableInput(true);
				}
				break;
				case eStep.Out:
				{
					this.gameObject.SetActive(true);
					SetEnableInput(false);

					m_MainGroup.Close();
				}
				break;
				case eStep.End:
				{
					SetEnableInput(false);
				}
				break;
			}
		}

		public override void PlayIn()
		{
			ChangeStep(eStep.BGLoad);
		}

		public override void PlayOut()
		{
			// Out closes the main group, the parts then play out, and Update moves to End when
			// neither is still running.
			ChangeStep(eStep.Out);

			for (int i = 0;i < m_AnimUIPlayerArray.Length;i++)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}
		}

		public override bool IsMenuEnd()
		{
			// Callers poll this to learn that the out-animation is complete.
			return m_Step == eStep.End;
		}

		public void OnClickMainButtonCallBack(int btn)
		{
			// The int is cast without a range check, so the button must pass one of the
			// eMainButton values.
			m_SelectButton = (eMainButton)btn;

			Action_Ext.Call(OnClickMainButton);
		}
	}
}
