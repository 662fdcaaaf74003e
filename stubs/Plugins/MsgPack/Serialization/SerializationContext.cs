// Stand-in for the MsgPack plug-in's namespace MsgPack.Serialization, which SimpleDLL and TownDebugCmdWindow name in using directives and take nothing from.
namespace MsgPack.Serialization
{
	public class SerializationContext
	{
	}
}
