/*
 * Plays the logo animation on the title UI, waits on each update until it stops, then returns
 * STATE_TITLE to move to the title menu.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// タイトルの状態 : ロゴ
	/// </summary>
	public class TitleState_Logo : TitleState
	{
		private enum eStep
		{
			None = -1,

			First = 0,

			Logo_Wait,

			End,
		}

		/// <summary>
		/// None before OnStateEnter and after the handover; it matches no case, so the update then
		/// only returns -1.
		/// </summary>
		private eStep m_Step = eStep.None;

		//=================================================================================
		// PUBLIC FUNCTIONS.
		//=================================================================================

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TitleState_Logo(TitleMain owner) : base(owner)
		{

		}

		/// <summary>
		/// このステートのIDを取得
		/// </summary>
		public override int GetStateID()
		{
			return TitleMain.STATE_LOGO;
		}

		/// <summary>
		/// ステート開始時のコールバック
		/// </summary>
		public override void OnStateEnter()
		{
			this.m_Step = eStep.First;
		}

		/// <summary>
		/// ステート終了時のコールバック
		/// </summary>
		public override void OnStateExit()
		{

		}

		/// <summary>
		/// 破棄のタイミングで呼ばれるコールバック
		/// </summary>
		public override void OnDispose()
		{
			
		}

		/// <summary>
		/// ステート毎の更新
		/// </summary>
		public override int OnStateUpdate()
		{
			switch(this.m_Step)
			{
				case eStep.First:
					{
						this.m_Owner.TitleUI.PlayInLogo();

						this.m_Step = eStep.Logo_Wait;
					}
					break;

				case eStep.Logo_Wait:
					{
						// Returning -1 keeps this state. On the first update where the logo has
						// stopped, m_Step is cleared and STATE_TITLE is returned, so the switch is
						// requested only once.
						if(this.m_Owner.TitleUI.IsPlayingLogo() == false)
						{
                            this.m_Step = eStep.None;

                            return TitleMain.STATE_TITLE;
						}
					}break;
			}

			return -1;
		}
	}
}
