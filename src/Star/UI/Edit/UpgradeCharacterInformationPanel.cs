/*
 * Character info panel for the upgrade screen. It loads only the illustration and shows before and
 * after limit-break and level values. The after values come from the simulated character when one
 * is given, and from the current character otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	// キャラ情報画面
	public class UpgradeCharacterInformationPanel : CharacterEditSceneCharacterInformationPanel
	{
		[SerializeField]
		[Tooltip("アイテム使用数情報.")]
		private SelectItemPanel m_InfoSelectItem;

		/// <summary>
		/// The exp display is initialised only once per Setup; later parameter refreshes only move
		/// the simulated gauge.
		/// </summary>
		private bool m_IsSetExp;

		public override void Setup()
		{
			base.Setup();
			m_IsSetExp = false;
		}

		protected override void ApplyResource(CharacterDataController cdc, CharacterDataController after)
		{
			RequestLoadCharacterViewCharacterIllustOnly( cdc, true ) ;
		}

		protected override void ApplyParameter(CharacterDataController cdc, CharacterDataController after)
		{
			CharacterDataController visiblCdc = after;
			if (visiblCdc == null)
			{
				visiblCdc = cdc;
			}

			SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());
			SetBeforeLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv(), null);

			SetAfterLimitBreakIconValue(visiblCdc.GetCharaLimitBreak());

			if (!m_IsSetExp)
			{
				SetExpData(cdc, true, true);
				m_IsSetExp = true;
			}

			// The third argument is the number of levels gained: level 10 simulated to 13 gives 3,
			// and with no after state it gives 0.
			SetSimulateExpGauge(visiblCdc.GetCharaNowExp(), visiblCdc.GetCharaNowMaxExp(), visiblCdc.GetCharaLv() - cdc.GetCharaLv());

			ApplyState (cdc, visiblCdc) ;
		}

		protected override void ResetDirtyFlag()
		{
			m_IsDirtyResource = false;
			m_IsDirtyParameter = false;
		}
	}
}
