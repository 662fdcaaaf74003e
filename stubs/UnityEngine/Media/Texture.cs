// Stand-in for UnityEngine.Texture: a picture's size; no pixels are kept.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
