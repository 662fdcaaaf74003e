// Stand-in for the zlib plug-in's namespace zlib, which eTitleTypeConverter names in a using directive and takes nothing from.
namespace zlib
{
	public static class zlibConst
	{
	}
}
