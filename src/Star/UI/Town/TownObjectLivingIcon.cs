using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
	public class TownObjectLivingIcon : MonoBehaviour
	{
		[SerializeField] private Image	m_IconImage;

		/// <summary>
		/// Sets the enable render.
		/// </summary>
		/// <param name="flg">フラグ.</param>
		public void SetEnableRender( bool flg )
		{
			// This toggles the whole icon object, not just the image, so child objects are hidden
			// along with it.
			this.gameObject.SetActive( flg );
		}

		public void SetIcon(Sprite sprite)
		{
			m_IconImage.sprite = sprite;
		}
	}
}
