/*
 * Character icon view that instantiates a framed icon from a prefab during Setup and wraps it in a
 * CharaIconWithFrameAdapter.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// キャラアイコン状態遷移オブジェクト.
	/// </summary>
	public class SelectedCharaInfoCharacterIcon : SelectedCharaInfoCharacterViewASyncImage
	{
		[SerializeField, Tooltip("Modelの親.")]
		private PrefabCloner m_CharacterIconCloner;

		private CharaIconWithFrame m_CharacterIcon;

		/// <summary>
		/// セットアップ.
		/// </summary>
		public override void Setup()
		{
			if (m_CharacterIconCloner != null)
			{
				m_CharacterIconCloner.Setup(true);
				m_CharacterIcon = m_CharacterIconCloner.GetInst<CharaIconWithFrame>();
			}

			base.Setup();
		}

		protected override ASyncImageAdapter CreateASyncImageAdapter()
		{
			return new CharaIconWithFrameAdapter(m_CharacterIcon);
		}

		/// <summary>
		/// Needs Setup with a cloner assigned first; otherwise m_CharacterIcon is null.
		/// </summary>
		public override void SetLimitBreak(int lb)
		{
			m_CharacterIcon.SetLimitBreak(lb);
		}

		/// <summary>
		/// Never preparing lets the Prepare state move to Prepared on the first allowed Update.
		/// </summary>
		public override bool IsPreparing()
		{
			return false;
		}

		public override bool IsAnimStateIn()
		{
			return base.IsAnimStateIn();
		}

		public override bool IsAnimStateOut()
		{
			return base.IsAnimStateOut();
		}
	}
}
