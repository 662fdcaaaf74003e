// Stand-in for UnityEngine.AudioSource: the game plays sound through CriAtom, and nothing is heard here.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
	}
}
