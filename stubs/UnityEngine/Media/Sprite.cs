// Stand-in for UnityEngine.Sprite: a part of a texture; pictures are blank placeholders here.
namespace UnityEngine
{
	public class Sprite : Object
	{
		internal Sprite()
			: this(new Texture2D(64, 64), new Rect(0f, 0f, 64f, 64f))
		{
		}

		internal Sprite(Texture2D texture, Rect rect)
		{
			this.texture = texture;
			this.rect = rect;
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		// Sprites are not packed into atlases here, so this is the rect.
		public Rect textureRect
		{
			get { return rect; }
		}
	}
}
