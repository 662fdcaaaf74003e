/*
 * Scroll item for the download screen. The data carries one sprite, and the view shows it,
 * disabling the Image while the sprite is null because it has not loaded yet. Destroy clears the
 * sprite reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	public class DownloadImageItemData : InfiniteScrollItemData
	{
		public Sprite m_Sprite;
	}

	public class DownloadImageItem : InfiniteScrollItem
	{
		[SerializeField]
		private Image m_Image;

		public override void Apply(InfiniteScrollItemData data)
		{
			base.Apply(data);

			// The cast throws if the scroll passes data of another type.
			DownloadImageItemData d_data = (DownloadImageItemData)data;
			if (d_data.m_Sprite == null)
			{
				m_Image.enabled = false;
				return;
			}

			m_Image.sprite = d_data.m_Sprite;
			m_Image.enabled = true;
		}

		public override void Destroy()
		{
			base.Destroy();
			m_Image.sprite = null;
		}
	}
}
