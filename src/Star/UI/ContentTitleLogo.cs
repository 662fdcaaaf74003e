/*
 * Loads a content title logo asynchronously when the title type changes and blanks the image while
 * it loads. Passing None releases the logo through Destroy, which also resets the stored type to
 * None.
 */
namespace Star.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class ContentTitleLogo : ASyncImage {
		protected eTitleType m_TitleType = eTitleType.None;

		public void Apply(eTitleType titleType) {

			if (m_TitleType != titleType) {
				Apply();

				if (titleType != eTitleType.None) {
					m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncContentTitleLogo(titleType);

					m_Image.enabled = false; // ロード中に表示が残るのを避ける
					m_Image.sprite = null; // ロード中に表示が残るのを避ける
				} else {
					Destroy();
				}

				m_TitleType = titleType;
			}
		}

		public override void Destroy() {
			base.Destroy();
			m_TitleType = eTitleType.None;
		}
	}
}
