/*
 * Stamina shop menu. Setup fills a scroll list with a gem recovery row followed by every
 * magic-stone item. A step machine tracks the in and out animations so the owning player can poll
 * IsMenuEnd. Clicking a row loads its item ID and use count into the confirmation group and opens
 * it; confirming closes the group and raises OnRequest with that pair. Refresh can be called again
 * to rebuild every row from current data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		public class StaminaShopUI : MenuUIBase
		{
			public enum eButton
			{
				None = -1,

				Back = 0,
			}

			enum eStep
			{
				Hide = 0,
				In,
				Idle,
				Out,
				End
			}
			private eStep m_Step = eStep.Hide;

			[SerializeField]
			private AnimUIPlayer[] m_AnimUIPlayerArray;

			[SerializeField]
			private UIGroup m_MainGroup;

			[SerializeField]
			private StaminaConfirmGroup m_ConfirmGroup;

			[SerializeField]
			private ScrollViewBase m_Scroll;

			public eButton SelectButton
			{
				get
				{
					return m_SelectButton;
				}
			}

			private eButton m_SelectButton = eButton.None;			

			public event System.Action<int, int> OnRequest;

			/// <summary>
			/// セットアップ.
			/// </summary>
			public void Setup()
			{
				// Without an available GameSystem nothing is set up or subscribed, and the list
				// stays empty.
				if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
				{
					Debug.LogError("GameSystem is failed.");
					return;
				}

				m_Scroll.Setup();

				// A handler is added on each Setup call, so calling Setup twice subscribes
				// OnConfirmCallBack twice.
				m_ConfirmGroup.OnConfirm += OnConfirmCallBack;

				Refresh();
			}

			public void Refresh()
			{
				// Clearing first means every Refresh rebuilds the whole list instead of appending
				// to it.
				m_Scroll.RemoveAllData();
				m_Scroll.AddItem(new StaminaRecipeItemData(-1, OnClickRecipeButtonCallBack));
				// Walks ItemListDB backwards, so magic stones follow the gem row in reverse table
				// order: stones at indices 2 and 5 are added as 5, then 2.
				for (int i = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.m_Params.Length - 1; i >= 0; i--)
				{
					ItemListDB_Param wk = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.m_Params[i];
					if (wk.m_Type == (int)eItemListType.MAGIC_STONE)
					{
						m_Scroll.AddItem(new StaminaRecipeItemData(wk.m_ID, OnClickRecipeButtonCallBack));
					}
				}
			}
			/// <summary>
			/// 更新.
			/// </summary>
			void Update()
			{
				switch (m_Step)
				{
					case eStep.Hide:
						break;
					case eStep.In:
						{
							bool isEnd = true;
							// In ends only when no anim player is still in STATE_IN and the main
							// group has finished opening. Any one of them still running keeps the
							// step in In.
							for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
							{
								if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
								{
									isEnd = false;
									break;
								}
							}
							if (!m_MainGroup.IsDonePlayIn)
							{
								isEnd = false;
							}
							if (isEnd)
							{
								ChangeStep(eStep.Idle);
							}
						}
						break;
					case eStep.Idle:
						break;
					case eStep.Out:
						{
							bool isEnd = true;
							// Mirrors the In check, using STATE_OUT and the main group's close.
							// Reaching End is what makes IsMenuEnd return true.
							for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
							{
								if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
								{
									isEnd = false;
									break;
								}
							}
							if (!m_MainGroup.IsDonePlayOut)
							{
								isEnd = false;
							}
							if (isEnd)
							{
								ChangeStep(eStep.End);
							}
						}
						break;
					case eStep.End:
						break;
				}
			}

			/// <summary>
			/// ステップを変更.
			/// </summary>
			private void ChangeStep(eStep step)
			{
				// Entering a step sets object activity and input together. Only Idle enables
				// input, for both this menu and the main group, so buttons do nothing while
				// animating. Hide also deactivates the object.
				m_Step = step;

				switch (m_Step)
				{
					case eStep.Hide:
						{
							SetEnableInput(false);
							this.gameObject.SetActive(false);
						}
						break;

					case eStep.In:
						this.gameObject.SetActive(true);
						SetEnableInput(false);
						break;

					case eStep.Idle:
						m_MainGroup.SetEnableInput(true);
						this.gameObject.SetActive(true);
						SetEnableInput(true);
						break;

					case eStep.Out:
						{
							this.gameObject.SetActive(true);
							SetEnableInput(false);
						}
						break;

					case eStep.End:
						SetEnableInput(false);
						break;
				}
			}

			/// <summary>
			/// イン再生.
			/// </summary>
			public override void PlayIn()
			{
				// The step changes before the animations start, so Update checks their states from
				// the next frame on.
				ChangeStep(eStep.In);

				for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
				{
					m_AnimUIPlayerArray[i].PlayIn();
				}

				m_MainGroup.Open();
			}

			/// <summary>
			/// アウト再生.
			/// </summary>
			public override void PlayOut()
			{
				ChangeStep(eStep.Out);

				for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
				{
					m_AnimUIPlayerArray[i].PlayOut();
				}

				// Closing the main group is part of the Out completion check in Update.
				m_MainGroup.Close();
			}

			/// <summary>
			/// UIが終了したか.
			/// </summary>
			/// <returns></returns>
			public override bool IsMenuEnd()
			{
				return (m_Step == eStep.End);
			}

			/// <summary>
			/// 閉じるボタン押下.
			/// </summary>
			public void OnCloseButtonCallBack()
			{
				PlayOut();
			}

			public void OnClickRecipeButtonCallBack(int itemID, int useNum)
			{
				m_ConfirmGroup.Apply(itemID, useNum);
				m_ConfirmGroup.Open();
			}

			public void OnConfirmCallBack(int itemID, int useNum)
			{
				// The group closes before OnRequest fires, so the confirmation is gone while the
				// network request runs.
				m_ConfirmGroup.Close();

				Action_Ext.Call(OnRequest, itemID, useNum);
			}

			public void CloseConfirm()
			{
				m_ConfirmGroup.Close();
			}
		}
	}
}
