// Stand-in for UnityEngine.RenderTexture: keeps its settings; nothing is drawn into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		private bool m_Created;

		/// <summary>
		/// Drops depth and format, which Unity's RenderTexture keeps as properties.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; } = true;

		public RenderBuffer colorBuffer
		{
			get { return new RenderBuffer(); }
		}

		public RenderBuffer depthBuffer
		{
			get { return new RenderBuffer(); }
		}

		public bool Create()
		{
			m_Created = true;
			return true;
		}

		public bool IsCreated()
		{
			return m_Created;
		}

		public void Release()
		{
			m_Created = false;
		}
	}
}
