// Stand-in for UnityEngine.RuntimePlatform: the platforms the game's code names.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		WebGLPlayer = 17
	}
}
