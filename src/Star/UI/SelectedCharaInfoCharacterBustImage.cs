/*
 * Bust-image character view that, on each accepted load request, rescales and offsets the bust
 * with per-character values from CharaIllustOffsetDB.
 */
using UnityEngine;

namespace Star.UI
{
	public class SelectedCharaInfoCharacterBustImage : SelectedCharaInfoCharacterViewASyncImage
	{
		[SerializeField, Tooltip("Modelの親.")]
		private BustImage m_BustImage;

		private Vector3? m_BasePosition;

		private float m_BaseScale;

		protected override ASyncImageAdapter CreateASyncImageAdapter()
		{
			return new BustImageAdapter(m_BustImage);
		}

		public override void RequestLoad(int charaID, int weaponID, eState toStateAutomaticallyAdvance)
		{
			if (GetState() != eState.Wait)
			{
				return;
			}

			base.RequestLoad(charaID, weaponID, toStateAutomaticallyAdvance);
			// The first accepted request records the original position and X scale, so later
			// requests compute from these instead of stacking adjustments.
			if (!m_BasePosition.HasValue)
			{
				m_BasePosition = m_BustImage.RectTransform.localPosition;
				m_BaseScale = m_BustImage.RectTransform.localScale.x;
			}

			// Example: base scale 1 and m_BustSupportScl 1.2 give scale 1.2, then X becomes baseX
			// minus m_BustSupportX times 1.2.
			m_BustImage.RectTransform.localScale = Vector3.one * m_BaseScale * GameSystem.Inst.DbMng.CharaIllustOffsetDB.GetParam(charaID).m_BustSupportScl;
			m_BustImage.RectTransform.localPosX(m_BasePosition.Value.x - GameSystem.Inst.DbMng.CharaIllustOffsetDB.GetParam(charaID).m_BustSupportX * m_BustImage.RectTransform.localScale.y);
			m_BustImage.RectTransform.localPosY(m_BasePosition.Value.y - GameSystem.Inst.DbMng.CharaIllustOffsetDB.GetParam(charaID).m_BustSupportY * m_BustImage.RectTransform.localScale.y);
		}
	}
}
