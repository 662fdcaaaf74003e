/*
 * Drives a menu's show and hide cycle. PlayIn moves to In and starts every AnimUIPlayer's
 * in-animation. Update then polls each frame until none of them reports STATE_IN, and enters Idle
 * with input enabled. PlayOut does the same against STATE_OUT and ends in End. m_Step is assigned
 * only in ChangeStep, which also sets the GameObject's activity and input for each step, so a
 * caller can poll IsMenuEnd after PlayOut to learn when the close has finished.
 */
using UnityEngine;
using WWWTypes;

using Star.UI.Global;
using Star.UI.BackGround;


namespace Star.UI.Quest
{
	public class QuestUI : MenuUIBase
	{
		//===================================================================================
		// メンバ変数＆プロパティ
		//===================================================================================

		private enum eStep
		{
			Hide = 0,
			In,
			Idle,
			Out,
			End
		}
		/// <summary>
		/// Starts at Hide without going through ChangeStep, so the GameObject's initial active
		/// state is whatever the scene gives it.
		/// </summary>
		private eStep m_Step		= eStep.Hide;

		[SerializeField] AnimUIPlayer[]	m_AnimUIPlayerArray	= null;

		//===================================================================================
		// 実装
		//===================================================================================

		// セットアップ
		public void Setup()
		{
			// Only checks that the GameSystem singleton exists and reports itself available,
			// logging an error otherwise; it sets no state in either case.
			if(SingletonMonoBehaviour<GameSystem>.Inst == null || SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}
		}

		void Update()
		{
			switch(m_Step)
			{
				//-------------------------------------------
				case eStep.Hide:
				break;
				//-------------------------------------------
				case eStep.In:
				//-------------------------------------------
				{
					// Stays true unless at least one player still reports STATE_IN; with an empty
					// array it stays true, so the step becomes Idle on the first Update after
					// PlayIn.
					bool isWaitIn = true;
					for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
					{
						if(m_AnimUIPlayerArray[animUIPlayerIdx].State == AnimUIPlayer.STATE_IN)
						{
							isWaitIn = false;
							break;
						}
					}

					if(isWaitIn == true)
					{
						ChangeStep(eStep.Idle);
					}
				}
				break;
				//-------------------------------------------
				case eStep.Idle:
				break;
				//-------------------------------------------
				case eStep.Out:
				//-------------------------------------------
				{
					// Same poll as the In case, but against STATE_OUT, and it leads to End instead
					// of Idle.
					bool isWaitOut = true;
					for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
					{
						if(m_AnimUIPlayerArray[animUIPlayerIdx].State == AnimUIPlayer.STATE_OUT)
						{
							isWaitOut = false;
							break;
						}
					}

					if(isWaitOut == true)
					{
						ChangeStep(eStep.End);
					}
				}
					break;
				//-------------------------------------------
				case eStep.End:
				break;
			}
		}

		private void ChangeStep(eStep step)
		{
			m_Step = step;

			// Hide is the only step that deactivates the GameObject; End only disables input and
			// leaves the object visible.
			switch(m_Step)
			{
				//-------------------------------------------
				case eStep.Hide:
					SetEnableInput(false);
					this.gameObject.SetActive(false);
				break;
				//-------------------------------------------
				case eStep.In:
					this.gameObject.SetActive(true);
					SetEnableInput(false);
				break;
				//-------------------------------------------
				case eStep.Idle:
					this.gameObject.SetActive(true);
					SetEnableInput(true);
				break;
				//-------------------------------------------
				case eStep.Out:
					this.gameObject.SetActive(true);
					SetEnableInput(false);
				break;
				//-------------------------------------------
				case eStep.End:
					SetEnableInput(false);
				break;
			}
		}
        
        
		// 共通メニュー処理。表示開始
		public override void PlayIn()
		{
			// The step changes first, which activates the GameObject before the players' PlayIn
			// calls run.
			ChangeStep(eStep.In);
 
			for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
			{
				m_AnimUIPlayerArray[animUIPlayerIdx].PlayIn();
			}
		}

		// 共通メニュー処理。表示終了
		public override void PlayOut()
		{
			ChangeStep(eStep.Out);

			for(int animUIPlayerIdx=0; animUIPlayerIdx<m_AnimUIPlayerArray.Length; animUIPlayerIdx++)
			{
				m_AnimUIPlayerArray[animUIPlayerIdx].PlayOut();
			}
		}

		// 共通メニュー処理。表示終了したか
		public override bool IsMenuEnd()
		{
			// True only after the Out animations have finished; a later PlayIn clears it by moving
			// back to In.
			return ( m_Step == eStep.End );
		}
	}
}
