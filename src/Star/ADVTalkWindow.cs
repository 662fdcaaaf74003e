/*
 * Wraps a talk window UIGroup around an ADVTalkCustomWindow component and forwards text, ruby, pen
 * and auto-mode calls to it. Setup obtains the component by opening and closing the group once.
 * After that, nearly every public member forwards to it, and while it is missing each one returns
 * a default or does nothing. The inspector settings reach the component only once, at its first
 * setup, and callers drive its per-frame work through ManualUpdate and ManualUpdate2.
 */
using System.Collections.Generic;
using UnityEngine;
using Star.ADV;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVTalkWindow : UIGroup
			{
				// 生成されたカスタムウィンドウのコンテンツ参照
				private ADVTalkCustomWindow m_TalkCustomWindow = null;
	
#region インスペクタ参照.
				[SerializeField]
				Sprite m_TalkWindowFrameSprite    = null;

				[SerializeField]
				Sprite m_BalloonProtrsionSprite   = null;
				[SerializeField]
				public RectTransform m_FitBalloonProtrsionRect = null;

				[SerializeField]
				private bool m_AutoPage             = false;

				[SerializeField]
				[Tooltip("縦を行数に応じて4行まで増やすか.")]
				private bool m_IsHeightVariable     = false;

				[SerializeField]
				[Tooltip("一秒間に表示される文字数 0以下で一瞬")]
				private float m_TextProgressPerSec  = 50.0f;

				[SerializeField]
				[Tooltip("ペンを表示するか.")]
				private bool  m_IsPenActive         = true;

				[SerializeField]
				private bool m_IsActiveTapToNextPage    = true;
				[SerializeField]
				private bool m_IsActiveTapToProgressSkip = true;

#endregion
				
#region セッター・ゲッター群.
				/// <summary>
				/// Each getter returns a neutral default while the custom window is missing: None,
				/// 0, null or false.
				/// </summary>
				public ADVTalkCustomWindow.eTextState TextState{get{if(m_TalkCustomWindow == null){return ADVTalkCustomWindow.eTextState.None;} return m_TalkCustomWindow.TextState;}}

				public float DefaultFontSize{get{if(m_TalkCustomWindow == null){return 0;} return m_TalkCustomWindow.DefaultFontSize;}}

				public ADVCalcText CalcTextObj{get{if(m_TalkCustomWindow == null){return null;} return m_TalkCustomWindow.CalcTextObj;}}
				public ADVRubyPool RubyPool{get{if(m_TalkCustomWindow == null){return null;} return m_TalkCustomWindow.RubyPool;}}

				public bool IsEnableAuto
				{
					get
					{
						if(m_TalkCustomWindow == null){return false;} return m_TalkCustomWindow.IsEnableAuto;
					}
					set
					{
						// Setting the property goes through EnableAuto, so it is ignored while the
						// custom window is missing.
						EnableAuto(value);
					}
				}

				public GameObject AutoIcon
				{
					get
					{
						if(m_TalkCustomWindow == null){return null;} return m_TalkCustomWindow.AutoIcon;
					}
				}
#endregion

				/// <summary>
				/// SetUP
				/// </summary>
				public void Setup()
				{					
					// 調査用にインスタンス化しておく
					AcquireTalkCustomWindow();
				}

				/// <summary>
				/// パーサのセットアップ.
				/// </summary>
				/// <param name="parser"></param>
				public void SetupParser(ADVParser parser)
				{
					if(m_TalkCustomWindow == null){return;}
					m_TalkCustomWindow.SetupParser(parser);
				}
				
				/// <summary>
				/// 使ってたらやめる
				/// </summary>
				public void Destroy()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.Destroy();
					}
				}
				
				/// <summary>
				/// Open this instance.
				/// </summary>
				public override void Open()
				{
					// Calling base.Open only when the group is not already open or opening avoids
					// restarting its in-transition when Open is called again.
					if(IsOpenOrIn() == false)
					{
						base.Open();
					}

					// The component is looked up on every Open, but SetupCustomWindow configures
					// it only the first time, because of its IsSetuped check.
					if(m_CustomWindowPrefab != null)
					{
						m_TalkCustomWindow = m_CustomWindow.GetComponent<ADVTalkCustomWindow>();
						SetupCustomWindow();
					}
				}

				/// <summary>
				/// Close this instance.
				/// </summary>
				public override void Close()
				{
					base.Close();
				}

				public override void Update()
				{
					base.Update();
				}

				public void ManualUpdate()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.ManualUpdate();
					}
				}

				public void ManualUpdate2()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.ManualUpdate2();
					}
				}

				public void SetTalker(string talker)
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.SetTalker(talker);
					}
				}

				/// <summary>
				/// 最終位置の計算呼んでる
				/// </summary>
				/// <param name="text">Text.</param>
				public Vector2 CalcLastPosition(string text)
				{
					if(m_TalkCustomWindow == null){return Vector2.zero;}
					return m_TalkCustomWindow.CalcLastPosition(text);
				}

				public void SetText(string text, ADVTalkCustomWindow.eTextState state = ADVTalkCustomWindow.eTextState.Start)
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.SetText(text, state);
					}
				}

				public void StartDisplayText()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.StartDisplayText();
					}
				}

				public void SkipTextProgress()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.SkipTextProgress();
					}
				}

				public void FlushText()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.FlushText();
					}
				}

				////////////////////////////////
				/// ルビ周り
				////////////////////////////////
				
				public void AddRuby(ADVParser.RubyData rubyData)
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.AddRuby(rubyData);
					}
				}

				public void ClearRuby()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.ClearRuby();
					}
				}

				public List<ADVParser.RubyData> GetRubyList()
				{
					// Returns a new empty list rather than null, so callers can iterate without a
					// check.
					if(m_TalkCustomWindow == null){return new List<ADVParser.RubyData>();}
					return m_TalkCustomWindow.GetRubyList();
				}

				public void EnableAuto(bool flag)
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.EnableAuto(flag);
					}
				}

				public void EnableAutoIcon(bool flag)
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.EnableAutoIcon(flag);
					}
				}

				public string GetNowDisplayMessage()
				{
					if(m_TalkCustomWindow != null)
					{
						return m_TalkCustomWindow.GetNowDisplayMessage();
					}
					// Null here means no custom window exists, not an empty message.
					return null;
				}

				public void SetPenActive(bool active)
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.SetPenActive(active);
					}
				}

				public void SetAutoPage(bool active)
				{
					// These three setters only store the value. The custom window receives it in
					// SetupCustomWindow, so calls made after its first setup do not reach it.
					m_AutoPage = active;
				}

				public void SetIsActiveTapToNextPage(bool active)
				{
					m_IsActiveTapToNextPage = active;
				}
				public void SetIsActiveTapToProgressSkip(bool active)
				{
					m_IsActiveTapToProgressSkip = active;
				}

				public void SetHeightVariable(bool active)
				{
					// Unlike the setters above, this method and SetPenActive forward straight to
					// the custom window, so they take effect after setup too, but only once the
					// window exists.
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.SetHeightVariable(active);
					}
				}

#region イベント.
				public void OnClickScreen()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.OnClickScreen();
					}
				}

				/// <summary>
				/// 会話ウィンドウクリック時の処理.
				/// </summary>
				public void OnClickScreenTalkWindowProcess()
				{
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.OnClickScreenTalkWindowProcess();
					}
				}
				
				/// <summary>
				/// ペンクリック時の処理.
				/// </summary>
				public void OnClickScreenPenProcess()
				{	
					if(m_TalkCustomWindow != null)
					{
						m_TalkCustomWindow.OnClickScreenPenProcess();
					}
				}
#endregion
								
				/// <summary>
				/// カスタムウィンドウの生成.
				/// </summary>
				/// <returns></returns>
				protected bool AcquireTalkCustomWindow()
				{
					// An already acquired window is reused, so repeated Setup calls open nothing.
					if(m_TalkCustomWindow != null)
					{
						return true;
					}
	
					// ウィンドウあけてカスタムウィンドウ設定したら勝手にm_TalkCustomWindowがはいるようにしてるから開いて閉じる
					Open();
					Close();
					
					return m_TalkCustomWindow != null;
				}
	
				/// <summary>
				/// カスタムウィンドウのセットアップ.
				/// </summary>
				/// <returns></returns>
				protected bool SetupCustomWindow()
				{
					// Tries to acquire the window when it is missing, and returns false if that
					// still fails.
					if((m_TalkCustomWindow == null) && (AcquireTalkCustomWindow() == false))
					{
						return false;
					}
					if(m_TalkCustomWindow.IsSetuped == false)
					{
						// The component's own Setup runs first, and then the inspector values are
						// applied in one pass. The frame sprite is replaced only when one is
						// assigned, while the balloon data is passed even if it is null.
						m_TalkCustomWindow.Setup(true);

						m_TalkCustomWindow.SetTextProgressPerSec(m_TextProgressPerSec);

						if(m_TalkWindowFrameSprite != null)
						{
							m_TalkCustomWindow.SetTalkWindowFrameSprite(m_TalkWindowFrameSprite);
						}

						m_TalkCustomWindow.SetBalloonProtrsionData(m_BalloonProtrsionSprite, m_FitBalloonProtrsionRect);

						m_TalkCustomWindow.SetPenActive(m_IsPenActive);

						m_TalkCustomWindow.SetHeightVariable(m_IsHeightVariable);

						m_TalkCustomWindow.SetAutoPage(m_AutoPage);
						m_TalkCustomWindow.SetIsActiveTapToNextPage(m_IsActiveTapToNextPage);
						m_TalkCustomWindow.SetIsActiveTapToProgressSkip(m_IsActiveTapToProgressSkip);

						// Starting over-row progress on tap is always turned off for this window,
						// whatever the inspector values are.
						m_TalkCustomWindow.SetTapToStartOverRowProgress(false);
					}
					// Returns the component's own flag, so false means its Setup did not mark it
					// as set up.
					return m_TalkCustomWindow.IsSetuped;
				}
			}
		}
	}
}
