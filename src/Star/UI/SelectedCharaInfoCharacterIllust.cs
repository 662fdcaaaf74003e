/*
 * Illustration view that hands its CharaIllust and the illust type, Card unless a subclass changes
 * it, to a CharaIllustAdapter.
 */
using UnityEngine;

namespace Star.UI
{
	public class SelectedCharaInfoCharacterIllust : SelectedCharaInfoCharacterViewASyncImage
	{
		[SerializeField, Tooltip("Modelの親.")]
		private CharaIllust m_CharacterIllust;

		protected CharaIllust.eCharaIllustType m_CharacterIllustType = CharaIllust.eCharaIllustType.Card;

		protected override ASyncImageAdapter CreateASyncImageAdapter()
		{
            return new CharaIllustAdapter(m_CharacterIllust, m_CharacterIllustType);
		}
	}

}
