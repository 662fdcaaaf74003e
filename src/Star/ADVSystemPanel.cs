/*
 * Slides the system menu panel sideways between three positions taken from its starting local
 * position: shown, hidden 640 units to the right, and auto mode 800 units to the right. Open,
 * Close, Toggle, Auto and StopAuto all go through ChangeMenuState. The handler it picks updates
 * the base UIGroup, the menu state and the toggle arrow, and then either snaps or tweens the
 * position. The group's in and out checks finish once the iTween component added by the move has
 * gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Star.ADV;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVSystemPanel : UIGroup
			{
				[SerializeField]
				private ADVPlayer m_Player = null;

				[SerializeField]
				private Button m_ToggleButton = null;

				Vector3 m_ShowPos = Vector3.zero;
				Vector3 m_HidePos = Vector3.zero;
				Vector3 m_AutoPos = Vector3.zero;

				public enum eMenuState
				{
					Hide,
					Idle,
					AutoMode,
				}

				eMenuState m_MenuState = eMenuState.Hide;

				[SerializeField]
				float m_AnimDuration = 0.2f;

				[SerializeField]
				iTween.EaseType m_EaseType = iTween.EaseType.linear;

				RectTransform m_Transform = null;

				public void Start()
				{
					m_Transform = GetComponent<RectTransform>();

					m_ShowPos = m_Transform.localPosition;
					// For example, a shown x of 0 puts the hidden x at 640 and the auto x at 800,
					// so leaving auto mode moves the panel back 160 units.
					m_HidePos = m_ShowPos + new Vector3(640.0f, 0, 0);
					m_AutoPos = m_ShowPos + new Vector3(800.0f, 0, 0);

					// The starting position follows m_MenuState, which is Hide unless something
					// changed it before Start ran.
					if (m_MenuState == eMenuState.Idle)
						m_Transform.localPosition = m_ShowPos;
					else if (m_MenuState == eMenuState.Hide)
						m_Transform.localPosition = m_HidePos;
					else
						m_Transform.localPosition = m_AutoPos;

					this.m_AutoDisableInHide = false;
				}

				void OnDestroy()
				{
					m_Player = null;
				}

				/// <summary>
				/// 開く.
				/// </summary>
				public override void Open()
				{
					// 出すメニュー状態のセットと
					// アイコンの回転,移動を行うように
					ChangeMenuState(eMenuState.Idle);
				}

				/// <summary>
				/// 閉じる.
				/// </summary>
				public override void Close()
				{
					// 隠すメニュー状態のセット
					ChangeMenuState(eMenuState.Hide);
				}

				/// <summary>
				/// 自動開始
				/// </summary>
				/// <param name="immediate"></param>
				public void Auto(bool immediate)
				{
					ChangeMenuState(eMenuState.AutoMode, immediate);
				}

				/// <summary>
				/// 自動ストップ
				/// </summary>
				/// <param name="immediate"></param>
				public void StopAuto(bool immediate)
				{
					ChangeMenuState(eMenuState.Hide, immediate);
				}

				/// <summary>
				/// メニューの開閉.
				/// </summary>
				public void Toggle()
				{
					// Toggle only switches between hidden and open; in auto mode it does nothing,
					// so the menu cannot be opened until auto mode is stopped.
					if (m_MenuState == eMenuState.Hide)
					{
						// 出すメニュー状態のセットと
						// アイコンの回転,移動を行うように
						Open();
						return;
					}
					if (m_MenuState == eMenuState.Idle)
					{
						// 開いている状態の場合 隠すメニュー状態のセット
						Close();
						return;
					}
					if (m_MenuState == eMenuState.AutoMode)
					{
						return;
					}
				}

				/// <summary>
				/// メニューの状態切り替え.
				/// </summary>
				/// <param name="state"></param>
				void ChangeMenuState(eMenuState state, bool immediate = false)
				{
					switch (state)
					{
						case eMenuState.Hide:
							ChangeMenuStateClose(immediate);
							break;
						case eMenuState.Idle:
							ChangeMenuStateOpen(immediate);
							break;
						case eMenuState.AutoMode:
							ChangeMenuStateAuto(immediate);
							break;
					}
				}

				/// <summary>
				/// メニューの状態変更
				/// </summary>
				void ChangeMenuStateOpen(bool immediate = false)
				{
					// The open tween always starts from the hidden position, whatever state the
					// panel was in.
					base.Open();
					m_MenuState = eMenuState.Idle;
					SetToggleArrowScaleX(1);
					if (immediate)
						m_Transform.localPosition = m_ShowPos;
					else
						MoveToMenu(m_HidePos, m_ShowPos);
				}

				/// <summary>
				/// メニューの状態変更
				/// </summary>
				void ChangeMenuStateClose(bool immediate = false)
				{
					// An immediate close snaps to the hidden position without calling base.Close.
					// A non-immediate close from the hidden state moves nothing, but it still
					// resets the arrow and the state.
					if (immediate)
						m_Transform.localPosition = m_HidePos;
					else if (m_MenuState == eMenuState.Idle)
					{
						base.Close();
						MoveToMenu(m_ShowPos, m_HidePos);
					}
					else if (m_MenuState == eMenuState.AutoMode)
					{
						MoveToMenu(m_AutoPos, m_HidePos);
					}
						

					SetToggleArrowScaleX(-1);
					m_MenuState = eMenuState.Hide;
				}

				/// <summary>
				/// メニューの状態変更
				/// </summary>
				void ChangeMenuStateAuto(bool immediate = false)
				{
					// The auto tween always starts from the shown position, whatever state the
					// panel was in.
					base.Close();
					m_MenuState = eMenuState.AutoMode;
					SetToggleArrowScaleX(-1);
					if (immediate)
						m_Transform.localPosition = m_AutoPos;
					else
						MoveToMenu(m_ShowPos, m_AutoPos);
				}

				public void EnableRender()
				{
					m_Player.ToggleShowUI();
				}

				/// <summary>
				/// 移動
				/// </summary>
				/// <param name="initPos">初期位置</param>
				/// <param name="destPos">ゴール位置</param>
				void MoveToMenu(Vector3 initPos, Vector3 destPos)
				{
					// The position is set to initPos first so the tween always runs the full path;
					// only x and y are passed, so z is left unchanged.
					m_Transform.localPosition = initPos;

					Hashtable args = new Hashtable();
					args.Add("isLocal", true);
					args.Add("x", destPos.x);
					args.Add("y", destPos.y);
					args.Add("time", m_AnimDuration);
					args.Add("easeType", m_EaseType);
					iTween.MoveTo(this.GameObject, args);
				}

				/// <summary>
				/// トグルの方向転換
				/// </summary>
				/// <param name="scale"></param>
				void SetToggleArrowScaleX(float scale)
				{
					RectTransform rt = m_ToggleButton.GetComponent<RectTransform>();

					rt.localScaleX(scale);
				}

				public bool IsMenuOpen()
				{
					return m_MenuState == eMenuState.Idle;
				}

				protected override bool CheckInEnd()
				{
					// iTween keeps a component on the object while a tween runs, so its absence
					// means the slide has finished.
					return gameObject.GetComponent<iTween>() == null;
				}

				protected override bool CheckOutEnd()
				{
					return gameObject.GetComponent<iTween>() == null;
				}

				public void OnClickToggle()
				{
					Toggle();
				}

				public void OnClickAuto()
				{
					m_Player.EnableAuto(!m_Player.IsEnableAuto,true);
				}
			}
		}
	}
}
