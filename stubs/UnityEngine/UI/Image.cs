// Stand-in for Unity's UnityEngine.UI.Image: keeps its sprite and fill settings.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		private Sprite m_Sprite;

		private float m_FillAmount = 1.0f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public override Texture mainTexture
		{
			get { return m_Sprite != null ? m_Sprite.texture : null; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}
}
