// Stand-in for Unity's UnityEngine.UI.ILayoutGroup: a component that lays out its children.
namespace UnityEngine.UI
{
	public interface ILayoutGroup
	{
		void SetLayoutHorizontal();

		void SetLayoutVertical();
	}
}
