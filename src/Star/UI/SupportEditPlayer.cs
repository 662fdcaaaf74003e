/*
 * Runs as a per-frame step machine. Open records the parties and takes over the global back
 * button. Update then loads the child scene and waits for it, sets up the UI and plays it in,
 * waits for the menu to end, unloads the scene and restores the saved back button.
 */
using System.Collections.Generic;
using Star.UI.Edit;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 他のユーザーのサポートパーティを子シーンで開いて見せる.
	/// </summary>
	public class SupportEditPlayer : SingletonMonoBehaviour<SupportEditPlayer>
	{
		private enum eStep
		{
			Hide,
			UILoad,
			LoadWait,
			SetupAndPlayIn,
			Main,
			UnloadWait
		}

		private const SceneDefine.eChildSceneID SCENE_ID = SceneDefine.eChildSceneID.SupportEditUI;

		private eStep m_Step = eStep.Hide;
		private SupportEditUI m_UI;
		private PartyEditUIBase.eMode m_Mode;
		private EquipWeaponUnmanagedSupportPartiesController m_Parties;
		private System.Action<bool> m_SavedBackButtonCallBack;

		public void Open(List<UserSupportData> supportDatas, string partyName, int supportLimit, PartyEditUIBase.eMode mode)
		{
			// Only one session runs at a time; calling Open while not hidden logs a warning and
			// does nothing.
			if (m_Step != eStep.Hide)
			{
				Debug.LogWarningFormat("SupportEditPlayer.Open() is failed. step:{0}", m_Step);
				return;
			}
			m_Mode = mode;
			m_Parties = new EquipWeaponUnmanagedSupportPartiesController().Setup(supportDatas, partyName, supportLimit);
			// The previous back handler is kept and restored only after the unload completes.
			m_SavedBackButtonCallBack = GameSystem.Inst.GlobalUI.GetBackButtonCallBack();
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
			m_Step = eStep.UILoad;
		}

		public void Close()
		{
			// Close has an effect only in Main; earlier calls are ignored, so a back press during
			// loading does nothing.
			if (m_Step == eStep.Main && m_UI != null)
			{
				m_UI.PlayOut();
			}
		}

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.UILoad:
					SceneLoader.Inst.AdditiveChildSceneAsync(SCENE_ID, true);
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					if (SceneLoader.Inst.IsCompleteAdditiveChildScene(SCENE_ID))
					{
						SceneLoader.Inst.ActivationChildScene(SCENE_ID);
						m_Step = eStep.SetupAndPlayIn;
					}
					break;

				case eStep.SetupAndPlayIn:
					m_UI = UIUtility.GetMenuComponent<SupportEditUI>(SceneDefine.CHILD_SCENE_INFOS[SCENE_ID].m_SceneName);
					// This step repeats each frame until the UI component is found.
					if (m_UI != null)
					{
						m_UI.Setup(m_Mode, 0, m_Parties);
						m_UI.PlayIn();
						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						m_UI = null;
						SceneLoader.Inst.UnloadChildSceneAsync(SCENE_ID);
						m_Step = eStep.UnloadWait;
					}
					break;

				case eStep.UnloadWait:
					if (SceneLoader.Inst.IsCompleteUnloadChildScene(SCENE_ID))
					{
						GameSystem.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);
						m_Step = eStep.Hide;
					}
					break;
			}
		}

		private void OnClickBackButton(bool isCallFromShortCut)
		{
			Close();
		}
	}
}
