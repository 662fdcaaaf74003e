/*
 * Top menu of the town build screen: tapping a category button stores the matching eButton and
 * closes the window, so the caller reads SelectButton afterwards to decide what opens next. While
 * the town tutorial is running, Open also darkens the screen and points an arrow at the tutorial
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace Town
		{
			public class BuildTopWindow : UIGroup
			{
				//=====================================================
				// ヘルパー.
				//=====================================================
				public enum eButton
				{
					/// <summary>
					/// Button indices passed to OnButtonCallBack are cast straight to these values,
					/// so 0 to 3 pick a category and 4 means cancel.
					/// </summary>
					Area	= 0,
					Product	= 1,
					Buff	= 2,
					Have	= 3,
					Cancel	= 4,
				}

				//=====================================================
				// 内部変数.
				//=====================================================
				private eButton m_SelectButton;
	
				//----装飾場所変更に合わせてコード追加-----				
				[SerializeField] private TutorialTarget m_TutorialTarget;

				//=====================================================
				// プロパティ.
				//=====================================================
				public eButton SelectButton { get { return m_SelectButton; } }

				//=====================================================
				// パブリック関数.
				//=====================================================
				//--------------------------------------
				// 開く.
				//--------------------------------------
				public override void Open()
				{
					// The base open runs first, and the tutorial guidance is layered on top of it
					// afterwards.
					base.Open();

					//----装飾場所変更に合わせてチュートリアルダーク生成処理の挿入-----
					if (GameSystem.Inst.TutorialMng.IsTownTutorial() == true)
					{
						TutorialMessage tutorialMessage = GameSystem.Inst.TutorialMessage;

						tutorialMessage.SetEnableDark(true, 1f, true);
						tutorialMessage.SetEnableArrow(true);  
						tutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.LeftTop);
						// The arrow is aimed at the target's RectTransform world position, and the
						// line above sets its direction to left-top.
						tutorialMessage.SetArrowPosition(m_TutorialTarget.GetComponent<RectTransform>().position);

						m_TutorialTarget.SetEnable(true);
					}
				}
				
				//=====================================================
				// コールバック.
				//=====================================================
				//--------------------------------------
				// ボタンタップ.
				//--------------------------------------
				public void OnButtonCallBack(int buttonIdx)
				{
					m_SelectButton = (eButton)buttonIdx;
					this.Close();
				}
				//--------------------------------------
				// キャンセル.
				//--------------------------------------
				public void OnCancelButtonCallBack()
				{
					m_SelectButton = eButton.Cancel;
					this.Close();
				}				
			}
		}
	}
}
