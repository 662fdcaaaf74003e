/*
 * Shows a character before and after an operation side by side. It redraws only the parts whose
 * dirty flags are set and clears the flags after each Apply, so callers must mark the resource or
 * parameters dirty before each Apply that needs a redraw.
 */
namespace Star.UI.Edit
{
	/// <summary>
	/// 処理前と処理後のキャラを並べて見せるキャラ情報パネル.
	/// </summary>
	public class BeforeAfterCharacterInformationPanel : CharacterInformationPanel
	{
		/// <summary>
		/// ダーティフラグに基づいて情報を更新する. afterがnullなら変化なし.
		/// </summary>
		public void Apply(CharacterDataController cdc, CharacterDataController after)
		{
			if (m_IsDirtyResource)
			{
				ApplyResource(cdc, after);
			}

			if (m_IsDirtyParameter)
			{
				ApplyParameter(cdc, after);
			}

			ResetDirtyFlag();
		}

		protected virtual void ApplyResource(CharacterDataController cdc, CharacterDataController after)
		{
			RequestLoadCharacterViewCharacterIllustOnly(after != null ? after : cdc, true);
		}

		protected virtual void ApplyParameter(CharacterDataController cdc, CharacterDataController after)
		{
			// With no after data, both sides show cdc: a level 10 character reads 10 before and 10
			// after. With after data at level 20, the sides read 10 and 20.
			CharacterDataController visible = after != null ? after : cdc;

			SetCharaInfoTitle(visible.GetCharaId());
			SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());
			SetAfterLimitBreakIconValue(visible.GetCharaLimitBreak());
			SetBeforeLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());
			SetAfterLevel(visible.GetCharaLv(), visible.GetCharaMaxLv());
			SetExpData(cdc, visible);
			ApplyState(cdc, visible);
		}

		protected override void ResetDirtyFlag()
		{
			m_IsDirtyResource = false;
			m_IsDirtyParameter = false;
		}
	}
}
