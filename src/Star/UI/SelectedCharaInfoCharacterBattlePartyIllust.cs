/*
 * Illustration view that switches to the Edit illust type before the base setup runs.
 */
using Star.UI;

namespace Star.UI
{
	public class SelectedCharaInfoCharacterBattlePartyIllust : SelectedCharaInfoCharacterIllust
	{
		/// <summary>
		/// セットアップ.
		/// </summary>
		public override void Setup()
		{
			m_CharacterIllustType = CharaIllust.eCharaIllustType.Edit;

			base.Setup();
		}
	}

}
