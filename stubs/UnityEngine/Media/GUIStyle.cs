// Stand-in for UnityEngine.GUIStyle: keeps its values.
namespace UnityEngine
{
	public class GUIStyle
	{
		public bool wordWrap { get; set; }
		public int fontSize { get; set; }
	}
}
