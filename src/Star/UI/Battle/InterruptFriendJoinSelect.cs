/*
 * Drives a confirm-or-cancel dialog through the four-state cycle Hide, In, Wait, Out held in a
 * UIStateController. PlayIn opens the main group. Update waits for the in animation, enables input
 * in Wait, and after the out animation returns to Hide and reports Decide or Cancel to the battle
 * UI. Buttons act only in Wait, and raycast blocking on the CanvasGroup switches with each state.
 * Setup must run first to register the states and transitions.
 */
using UnityEngine;

namespace Star.UI.Battle
{
	/// <summary>
	/// 救援要請参加申請の選択.
	/// </summary>
	public class InterruptFriendJoinSelect : MonoBehaviour
	{
		private enum eButton
		{
			None,
			Decide,	//決定.
			Cancel,	//キャンセル.
		}
		/// <summary>
		/// Set by a button callback just before PlayOut; any value other than Decide, including
		/// None, reports Cancel when Out finishes.
		/// </summary>
		private eButton m_SelectButton = eButton.None;

		private enum eState
		{
			Hide, // 非表示.
			In, // インアニメ.
			Wait, // 入力待ち.
			Out, // アウトアニメ.
			/// <summary>
			/// Count of states passed to the state controller, not a real state.
			/// </summary>
			Num,
		}
		[SerializeField]
		private UIStateController m_StateController = null;
		[SerializeField]
		private CanvasGroup m_CanvasGroup;
		[SerializeField]
		private UIGroup m_MainGroup = null;
		[SerializeField]
		private CustomButton m_BackButton = null;

		private GameObject m_GameObject = null;

		// バトルUI
		[SerializeField]
		private BattleUI m_UI;
		//===================================================================================
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Setup()
		{
			m_GameObject = this.gameObject;

			// Replaces the serialized CanvasGroup with the one on this object.
			m_CanvasGroup = this.GetComponent<CanvasGroup>();

			m_GameObject.SetActive(false);

			// Only these four transitions are registered, so the dialog moves only forward around
			// the cycle.
			m_StateController.Setup((int)InterruptFriendJoinSelect.eState.Num);
			m_StateController.AddTransit((int)InterruptFriendJoinSelect.eState.Hide, (int)InterruptFriendJoinSelect.eState.In);
			m_StateController.AddTransit((int)InterruptFriendJoinSelect.eState.In, (int)InterruptFriendJoinSelect.eState.Wait);
			m_StateController.AddTransit((int)InterruptFriendJoinSelect.eState.Wait, (int)InterruptFriendJoinSelect.eState.Out);
			m_StateController.AddTransit((int)InterruptFriendJoinSelect.eState.Out, (int)InterruptFriendJoinSelect.eState.Hide);
		}
		public void Destroy()
		{

		}
		/// <summary>
		/// UI再生.
		/// </summary>
		public void PlayIn()
		{
			this.SetState(InterruptFriendJoinSelect.eState.In);

			m_MainGroup.Open();
		}
		/// <summary>
		/// UI終了.
		/// </summary>
		public void PlayOut()
		{
			// The group closes only if the controller accepts the change to Out.
			if(this.SetState(InterruptFriendJoinSelect.eState.Out))
			{
				m_MainGroup.Close();
			}
		}
		/// <summary>
		/// UIアニメ中.
		/// </summary>
		public bool IsAnimPlaying()
		{
			//遷移アニメが終わったかどうか.
			if(m_StateController.IsPlayingInOut())
			{
				return true;
			}

			return false;
		}
		//===================================================================================
		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			//共通通知のほうに作ってある機能を利用させていただく.
			switch((eState)m_StateController.NowState)
			{
				case eState.Hide:
					{
					}
					break;
				case eState.In:
					{
						// 演出終了待ち.
						bool bEnd = true;

						// Stays in In until the controller's transition animation finishes, then
						// moves to Wait and enables group input.
						if(m_StateController.IsPlayingInOut()){
							bEnd = false;
						}

						if(bEnd)
						{
							this.SetState(eState.Wait);
							m_MainGroup.SetEnableInput(true);
						}
					}
					break;
				case eState.Wait:
					{
						// The Android back key is polled only while waiting for input.
						this.UpdateAndroidBackKey();
						//入力待ち.
					}
					break;
				case eState.Out:
					{
						bool bEnd = true;

						if(m_StateController.IsPlayingInOut()){
							bEnd = false;
						}

						if(bEnd)
						{
							// Hide is set before the battle UI is notified, so the dialog is
							// already inactive when the choice is handled.
							this.SetState(eState.Hide);

							if(m_SelectButton == eButton.Decide)
							{
								m_UI.DecideInterruptFriendJoinSelect();
							}
							else
							{
								m_UI.CancelInterruptFriendJoinSelect();
							}
						}
					}
					break;
			}
		}
		/// <summary>
		/// ステート変更.
		/// </summary>
		private bool SetState(eState state)
		{
			// The side effects run only when the controller accepts the change, and the return
			// value reports whether it did.
			if(m_StateController.ChangeState((int)state))
			{
				switch(state)
				{
					case eState.Hide:
						{
							// Hide deactivates the object; every other state keeps it active, and
							// only Wait enables raycasts.
							m_GameObject.SetActive(false);

							this.SetEnableInput(false);
						}
						break;
					case eState.In:
						{
							m_GameObject.SetActive(true);

							this.SetEnableInput(false);
						}
						break;
					case eState.Wait:
						{
							m_GameObject.SetActive(true);

							this.SetEnableInput(true);
							m_MainGroup.SetEnableInput(true);
						}
						break;
					case eState.Out:
						{
							m_GameObject.SetActive(true);

							this.SetEnableInput(false);
						}
						break;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// 決定ボタンのコールバック関数
		/// </summary>
		public void OnClickDecideButtonCallBack()
		{
			if (m_StateController.NowState != (int)eState.Wait)
			{
				return;
			}

			// The battle UI can refuse the decision, and then the dialog stays in Wait.
			if(m_UI.JudgeInterruptFriendJoinSelect())
			{
				m_SelectButton = eButton.Decide;
				this.PlayOut();
			}
		}
		/// <summary>
		/// 戻るボタンのコールバック関数.
		/// </summary>
		public void OnClickBackButtonCallBack()
		{
			if(m_StateController.NowState != (int)eState.Wait)
			{
				return;
			}

			m_SelectButton = eButton.Cancel;
			this.PlayOut();
		}

		/// <summary>
		/// 接触判定の有効化設定.
		/// </summary>
		public void SetEnableInput(bool flg)
		{
			//パネルの接触判定.
			m_CanvasGroup.blocksRaycasts = flg;
		}

		public void UpdateAndroidBackKey()
		{
			UIUtility.UpdateAndroidBackKey(m_BackButton, null);
		}
	}
}
