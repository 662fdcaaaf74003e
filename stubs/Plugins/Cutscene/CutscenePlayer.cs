// Stand-in for the cutscene plug-in's namespace Cutscene, which RoomMain names in a using directive and takes nothing from.
namespace Cutscene
{
	public class CutscenePlayer
	{
	}
}
