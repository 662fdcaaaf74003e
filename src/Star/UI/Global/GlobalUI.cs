/*
 * Always-present header UI with a back button, a row of shortcut buttons and a scene info window
 * fed from a stack of entries. Both kinds of button call one back callback, whose bool tells
 * whether a shortcut caused it; the chosen shortcut stays in SelectedShortCutButton. Scene info
 * entries are pushed and removed by handle, and the window always shows the last remaining entry.
 * Setup must run first to hook up the buttons and start hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Global
{
	/// <summary>
	/// 画面の上に常にある共通UI. 戻るボタンとシーン情報の見出し, ショートカットボタンを持つ.
	/// </summary>
	public class GlobalUI : MonoBehaviour
	{
		public enum eShortCutButton
		{
			Edit,
			Upgrade,
			Shop,
			Present,
			Library,
			Menu,
			Common,
		}

		/// <summary>
		/// 重ねて表示したシーン情報. 外すときに渡す.
		/// </summary>
		public class SceneInfoStack
		{
			public GlobalSceneInfoWindow.eBackButtonIconType m_BackButtonIconType;
			public eSceneInfo m_SceneInfo;
		}

		[SerializeField]
		private UIGroup m_MainGroup;

		[SerializeField]
		private GlobalSceneInfoWindow m_SceneInfoWindow;

		[SerializeField]
		private GameObject m_ShortCutObj;

		[SerializeField]
		private CustomButton m_BackButton;

		/// <summary>eShortCutButtonの順.</summary>
		[SerializeField]
		private CustomButton[] m_ShortCutButtons;

		/// <summary>
		/// While null, back and shortcut taps do nothing beyond recording the chosen shortcut.
		/// </summary>
		private Action<bool> m_BackButtonCallBack;
		/// <summary>
		/// The last element is the top; ApplySceneInfo reads it, so the list must not be empty when
		/// that runs.
		/// </summary>
		private List<SceneInfoStack> m_SceneInfoStacks = new List<SceneInfoStack>();
		private bool m_IsSelectedShortCut;
		private eShortCutButton m_SelectedShortCutButton;

		public bool IsSelectedShortCut
		{
			get { return m_IsSelectedShortCut; }
		}

		public eShortCutButton SelectedShortCutButton
		{
			get { return m_SelectedShortCutButton; }
		}

		public void Setup()
		{
			m_BackButton.AddListerner(OnClickBackButton);
			for (int i = 0; i < m_ShortCutButtons.Length; i++)
			{
				// Array element i maps to eShortCutButton value i, so element 2 is Shop.
				eShortCutButton button = (eShortCutButton)i;
				// button is declared inside the loop, so each lambda captures its own value rather
				// than the loop's final i.
				m_ShortCutButtons[i].AddListerner(() => OnClickShortCutButton(button));
			}
			m_MainGroup.Hide();
			m_SceneInfoWindow.Hide();
		}

		public void Open()
		{
			m_MainGroup.Open();
		}

		public void Close()
		{
			m_MainGroup.Close();
		}

		/// <summary>
		/// 戻るボタンが押された時の処理. 引数はショートカットから来たか.
		/// </summary>
		public void SetBackButtonCallBack(Action<bool> callback)
		{
			m_BackButtonCallBack = callback;
		}

		public Action<bool> GetBackButtonCallBack()
		{
			return m_BackButtonCallBack;
		}

		public void ResetSelectedShortCut()
		{
			// Only the flag is cleared; SelectedShortCutButton keeps its last value.
			m_IsSelectedShortCut = false;
		}

		public void SetInteractable(bool flg)
		{
			m_MainGroup.CustomButtonGroup.Interactable = flg;
			m_SceneInfoWindow.SetInteractable(flg);
		}

		/// <summary>
		/// ショートカットを隠して戻るボタンだけにする.
		/// </summary>
		public void SetBackButtonOnly(bool flg)
		{
			m_ShortCutObj.SetActive(!flg);
		}

		/// <summary>
		/// 重ねていたものを捨て, このシーン情報を出す.
		/// </summary>
		public void SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType iconType, eSceneInfo sceneInfo)
		{
			// Clearing drops every stacked entry, so handles returned earlier no longer remove
			// anything.
			m_SceneInfoStacks.Clear();
			AddSceneInfoStack(iconType, sceneInfo);
		}

		public SceneInfoStack AddSceneInfoStack(GlobalSceneInfoWindow.eBackButtonIconType iconType, eSceneInfo sceneInfo)
		{
			SceneInfoStack stack = new SceneInfoStack();
			stack.m_BackButtonIconType = iconType;
			stack.m_SceneInfo = sceneInfo;
			m_SceneInfoStacks.Add(stack);
			ApplySceneInfo();
			return stack;
		}

		/// <summary>
		/// 外した後, 残りの一番上を出し直す.
		/// </summary>
		public void RemoveSceneInfoStack(SceneInfoStack stack)
		{
			// An unknown handle, or removing the last entry, leaves the window as it is; with
			// entries A and B, removing B shows A again, and then removing A changes nothing on
			// screen.
			if (m_SceneInfoStacks.Remove(stack) && m_SceneInfoStacks.Count > 0)
			{
				ApplySceneInfo();
			}
		}

		public void SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType iconType)
		{
			if (m_SceneInfoStacks.Count > 0)
			{
				// Also stores the icon on the top entry, so a later re-apply of that entry keeps
				// it.
				m_SceneInfoStacks[m_SceneInfoStacks.Count - 1].m_BackButtonIconType = iconType;
			}
			m_SceneInfoWindow.SetBackButtonIconType(iconType);
		}

		public void CloseSceneInfo()
		{
			m_SceneInfoWindow.Close();
		}

		private void ApplySceneInfo()
		{
			SceneInfoStack stack = m_SceneInfoStacks[m_SceneInfoStacks.Count - 1];
			m_SceneInfoWindow.SetBackButtonIconType(stack.m_BackButtonIconType);
			m_SceneInfoWindow.SetInfo(stack.m_SceneInfo);
		}

		private void OnClickBackButton()
		{
			if (m_BackButtonCallBack != null)
			{
				m_BackButtonCallBack(false);
			}
		}

		private void OnClickShortCutButton(eShortCutButton button)
		{
			m_SelectedShortCutButton = button;
			// Set before the callback runs, so the handler can read IsSelectedShortCut and
			// SelectedShortCutButton.
			m_IsSelectedShortCut = true;
			if (m_BackButtonCallBack != null)
			{
				m_BackButtonCallBack(true);
			}
		}
	}
}
