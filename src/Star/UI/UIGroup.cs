/*
 * Open/close state machine for a block of UI. Open plays the in animations of its AnimUIPlayers
 * and its optional CustomWindow, and Update moves In to Idle once they finish. Close plays the out
 * animations; Update then moves Out to WaitFinalize and, once IsCompleteFinalize agrees, to Hide,
 * deactivating the object if m_AutoDisableInHide is set. Input through the CustomButtonGroup is
 * off in every state except Idle. Subclasses change timing by overriding the check methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Star.UI.Window;

namespace Star.UI
{
	/// <summary>
	/// 開閉するUIのまとまり.
	/// Open で In を再生し Idle へ, Close で Out を再生し終了処理を待って Hide へ移る.
	/// </summary>
	public class UIGroup : MonoBehaviour
	{
		public enum eState
		{
			Hide,
			Prepare,
			In,
			Idle,
			Out,
			WaitFinalize,
		}

		/// <summary>
		/// 空なら自分と子のうち, 間に他のUIGroupを挟まないAnimUIPlayerを使う.
		/// </summary>
		[SerializeField]
		private AnimUIPlayer[] m_AnimList;

		/// <summary>開く時に自分の子として生成するウインドウ(CustomWindowを持つプレハブ).</summary>
		[SerializeField]
		protected GameObject m_CustomWindowPrefab;

		protected CustomWindow m_CustomWindow;
		private GameObject m_CustomWindowInst;

		/// <summary>Hideになったらオブジェクトを非アクティブにする.</summary>
		[SerializeField]
		protected bool m_AutoDisableInHide = true;

		/// <summary>Close時.</summary>
		public event Action OnClose;
		/// <summary>開き終わってIdleになった時.</summary>
		public event Action OnIdle;
		/// <summary>閉じ終わってHideになった時.</summary>
		public event Action OnEnd;

		private eState m_State = eState.Hide;
		private GameObject m_GameObject;
		private CustomButtonGroup m_CustomButtonGroup;

		public eState State
		{
			get { return m_State; }
		}

		public GameObject GameObject
		{
			get
			{
				if (m_GameObject == null)
				{
					m_GameObject = gameObject;
				}
				return m_GameObject;
			}
		}

		/// <summary>
		/// Fetched on first use and added to the object if missing, so SetEnableInput always has a
		/// group to switch.
		/// </summary>
		public CustomButtonGroup CustomButtonGroup
		{
			get
			{
				if (m_CustomButtonGroup == null)
				{
					m_CustomButtonGroup = GetComponent<CustomButtonGroup>();
					if (m_CustomButtonGroup == null)
					{
						m_CustomButtonGroup = GameObject.AddComponent<CustomButtonGroup>();
					}
				}
				return m_CustomButtonGroup;
			}
		}

		public CustomWindow Window
		{
			get { return m_CustomWindow; }
		}

		/// <summary>ウインドウで最後に押されたフッターボタン.</summary>
		public int LastPressedFooterButtonID
		{
			// Reads m_CustomWindow without a null check, so this only applies to groups that have
			// a window.
			get { return m_CustomWindow.LastPressedFooterButtonID; }
		}

		public bool IsDonePlayIn
		{
			get { return m_State == eState.Idle; }
		}

		public bool IsDonePlayOut
		{
			get { return m_State == eState.Hide; }
		}

		public bool IsPlayingInOut
		{
			get { return m_State == eState.Prepare || m_State == eState.In || m_State == eState.Out || m_State == eState.WaitFinalize; }
		}

		public bool IsOpen()
		{
			return m_State != eState.Hide;
		}

		public bool IsOpenOrIn()
		{
			return m_State == eState.In || m_State == eState.Idle;
		}

		public bool IsIdle()
		{
			return m_State == eState.Idle;
		}

		/// <summary>隠れているか, 閉じている途中.</summary>
		public bool IsHideOrOut()
		{
			return m_State == eState.Hide || m_State == eState.Out || m_State == eState.WaitFinalize;
		}

		/// <summary>
		/// 表示だけして In の開始を待つ. 準備ができたら Open を呼ぶ.
		/// </summary>
		public void PrepareStart()
		{
			GameObject.SetActive(true);
			SetEnableInput(false);
			// Update has no case for Prepare, so the group waits here, visible but not clickable,
			// until Open is called.
			m_State = eState.Prepare;
		}

		public virtual void Open()
		{
			GameObject.SetActive(true);
			SetEnableInput(false);
			// Open accepts any state, so calling it while Idle replays In and keeps input off
			// until In finishes again.
			m_State = eState.In;

			AnimUIPlayer[] anims = GetAnimList();
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].PlayIn();
			}

			// The window is built only on the first Open with a prefab; later opens reuse
			// m_CustomWindow.
			if (m_CustomWindow == null && m_CustomWindowPrefab != null && m_CustomWindowInst == null)
			{
				m_CustomWindowInst = Instantiate(m_CustomWindowPrefab, transform, false);
				m_CustomWindow = m_CustomWindowInst.GetComponent<CustomWindow>();
			}
			if (m_CustomWindow != null)
			{
				m_CustomWindow.gameObject.SetActive(true);
				m_CustomWindow.Open();
			}
		}

		/// <summary>
		/// 開いていない, または閉じている最中なら何もしない.
		/// </summary>
		public virtual void Close()
		{
			if (m_State == eState.Hide || m_State == eState.Out || m_State == eState.WaitFinalize)
			{
				return;
			}
			SetEnableInput(false);
			m_State = eState.Out;

			AnimUIPlayer[] anims = GetAnimList();
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].PlayOut();
			}
			if (m_CustomWindow != null)
			{
				m_CustomWindow.Close();
			}

			// OnClose fires when closing starts, before any out animation ends; OnEnd marks the
			// actual end.
			if (OnClose != null)
			{
				OnClose();
			}
		}

		/// <summary>
		/// アニメーションなしで即座に隠す.
		/// </summary>
		public virtual void Hide()
		{
			// Skips Out and WaitFinalize and raises no events; the window and the input state are
			// left as they are.
			AnimUIPlayer[] anims = GetAnimList();
			for (int i = 0; i < anims.Length; i++)
			{
				anims[i].Hide();
			}
			m_State = eState.Hide;
			if (m_AutoDisableInHide)
			{
				GameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 開かれないまま始まったものは隠しておく.
		/// </summary>
		protected virtual void Start()
		{
			// A group opened before its Start ran is no longer in Hide, so it stays active.
			if (m_State == eState.Hide && m_AutoDisableInHide)
			{
				GameObject.SetActive(false);
			}
		}

		public void SetEnableInput(bool flg)
		{
			CustomButtonGroup.IsEnableInput = flg;
		}

		public virtual void Update()
		{
			// Each frame handles only the current state, so Out reaches Hide no sooner than the
			// frame after its animations end, even when IsCompleteFinalize returns true at once.
			switch (m_State)
			{
				case eState.In:
					if (CheckInEnd())
					{
						// The state is Idle before input returns and OnIdle fires, so a handler
						// may call Close right away.
						m_State = eState.Idle;
						SetEnableInput(true);
						if (OnIdle != null)
						{
							OnIdle();
						}
					}
					break;
				case eState.Out:
					if (CheckOutEnd())
					{
						m_State = eState.WaitFinalize;
						OnFinishPlayOut();
					}
					break;
				case eState.WaitFinalize:
					if (IsCompleteFinalize())
					{
						m_State = eState.Hide;
						if (m_AutoDisableInHide)
						{
							GameObject.SetActive(false);
						}
						OnFinishFinalize();
						if (OnEnd != null)
						{
							OnEnd();
						}
					}
					break;
			}
		}

		public virtual void LateUpdate()
		{
		}

		protected virtual bool CheckInEnd()
		{
			return IsEndAnim();
		}

		protected virtual bool CheckOutEnd()
		{
			return IsEndAnim();
		}

		/// <summary>Outのアニメーションが終わった時.</summary>
		public virtual void OnFinishPlayOut()
		{
		}

		/// <summary>Outの後, これがtrueを返すまでHideにならない.</summary>
		public virtual bool IsCompleteFinalize()
		{
			return true;
		}

		/// <summary>Hideになった時.</summary>
		public virtual void OnFinishFinalize()
		{
		}

		private bool IsEndAnim()
		{
			// With no animations and no window this is true at once, so by default In becomes Idle
			// on the first Update after Open.
			AnimUIPlayer[] anims = GetAnimList();
			for (int i = 0; i < anims.Length; i++)
			{
				if (!anims[i].IsEnd)
				{
					return false;
				}
			}
			if (m_CustomWindow != null && m_CustomWindow.IsPlayingAnim())
			{
				return false;
			}
			return true;
		}

		private AnimUIPlayer[] GetAnimList()
		{
			// Built once and cached in m_AnimList, so AnimUIPlayers added later are never picked
			// up; inactive children are included.
			if (m_AnimList == null || m_AnimList.Length == 0)
			{
				List<AnimUIPlayer> list = new List<AnimUIPlayer>();
				AnimUIPlayer[] anims = GetComponentsInChildren<AnimUIPlayer>(true);
				for (int i = 0; i < anims.Length; i++)
				{
					// 子のUIGroupの下にあるものはそちらが動かす.
					Transform t = anims[i].transform;
					// Climbs from each player until it reaches this transform or another UIGroup.
					// A player on this object itself stops at once and is kept; one under a child
					// group is left to that group.
					while (t != transform && t.GetComponent<UIGroup>() == null)
					{
						t = t.parent;
					}
					if (t == transform)
					{
						list.Add(anims[i]);
					}
				}
				m_AnimList = list.ToArray();
			}
			return m_AnimList;
		}
	}
}
