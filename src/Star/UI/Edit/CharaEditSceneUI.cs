/*
 * Runs a character screen where the user picks materials, sees the simulated result and confirms
 * it. Setup builds a controller for the chosen character and wires up the material panel, whose
 * changes call Refresh to simulate, update the panel and redraw the before and after view. The
 * panel's Decide button opens a Yes/No window, and only Yes records Decide and raises
 * OnClickButton. Update moves the In and Out steps to Idle and End once the main group's animation
 * finishes, and input is enabled only in Idle.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 素材を選んで結果を試算し, 確認して決定するキャラ画面UI.
	/// </summary>
	public abstract class CharaEditSceneUI<MaterialPanelType, SimulateParamType> : CharaEditSceneUIBase
		where MaterialPanelType : CharaEditSceneMaterialPanel
		where SimulateParamType : EditUtility.SimulateParam
	{
		[SerializeField]
		protected UIGroup m_MainGroup;

		[SerializeField]
		protected CharacterEditSceneCharacterInformationPanel m_CharaInfoPanel;

		[SerializeField]
		protected MaterialPanelType m_MaterialPanel;

		protected eStep m_Step = eStep.Hide;

		protected eButton m_SelectButton = eButton.None;

		protected EquipWeaponCharacterDataController m_Cdc;

		public eButton SelectButton { get { return m_SelectButton; } }

		/// <summary>
		/// 素材パネルで選んだ項目. 未選択は-1.
		/// </summary>
		public int SelectButtonIdx { get { return m_MaterialPanel.GetSelectButtonIdx(); } }

		/// <summary>
		/// 確認ウィンドウで決定したとき. SelectButton が決定の種類.
		/// </summary>
		public event System.Action OnClickButton;

		public void Setup(long charaMngID)
		{
			m_SelectButton = eButton.None;
			m_Cdc = new EquipWeaponUnmanagedUserCharacterDataController().Setup(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngID));

			m_CharaInfoPanel.Setup();
			// The resource flag set here is used by the Refresh call at the end of Setup, which
			// loads the illustration.
			m_CharaInfoPanel.OnDirtyResource();
			m_MaterialPanel.Setup(m_Cdc);
			m_MaterialPanel.OnMaterialsChanged += Refresh;
			m_MaterialPanel.onClickButton += OnClickMaterialPanelButton;

			Refresh();
		}

		/// <summary>
		/// 選んだ素材で試算し直して表示する.
		/// </summary>
		public void Refresh()
		{
			SimulateParamType param = Simulate(m_Cdc);
			ApplyMaterialPanel(param);

			// Raised on every refresh so the info panel redraws the parameters for the new
			// simulation.
			m_CharaInfoPanel.OnDirtyParameter();
			m_CharaInfoPanel.Apply(m_Cdc, ConvertSimulateParamToAfterCharacterData(param));
		}

		protected abstract SimulateParamType Simulate(EquipWeaponCharacterDataController cdc);

		protected abstract CharacterDataController ConvertSimulateParamToAfterCharacterData(SimulateParamType param);

		protected virtual void ApplyMaterialPanel(SimulateParamType param)
		{
		}

		protected abstract eText_MessageDB GetCheckWindowTitle();

		protected abstract eText_MessageDB GetCheckWindowMessage();

		private void OnClickMaterialPanelButton(eButton button)
		{
			if (button != eButton.Decide)
			{
				return;
			}

			SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, GetCheckWindowTitle(), GetCheckWindowMessage(), OnConfirm);
		}

		private void OnConfirm(int btn)
		{
			// No (1), and the -1 from a window closed without a click, both end here and leave
			// SelectButton unchanged.
			if (btn != (int)CommonMessageWindow.eButton.YES)
			{
				return;
			}

			m_SelectButton = eButton.Decide;
			OnClickButton.Call();
		}

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.In:
					if (m_MainGroup.IsDonePlayIn)
					{
						ChangeStep(eStep.Idle);
					}
					break;
				case eStep.Out:
					if (m_MainGroup.IsDonePlayOut)
					{
						ChangeStep(eStep.End);
					}
					break;
			}
		}

		private void ChangeStep(eStep step)
		{
			// The object is activated so that Update runs and can poll the animation.
			m_Step = step;
			gameObject.SetActive(true);
			// Input is enabled only in Idle, so it stays disabled during the in and out animations
			// and after End.
			SetEnableInput(m_Step == eStep.Idle);
		}

		public override void PlayIn()
		{
			ChangeStep(eStep.In);
			m_MainGroup.Open();
			m_CharaInfoPanel.PlayInCharacterView(true);
		}

		public override void PlayOut()
		{
			ChangeStep(eStep.Out);
			m_MainGroup.Close();
			m_CharaInfoPanel.SetEnableRenderCharacterView(false);
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}
	}
}
