// Stand-in for CriWare's CriAtomEx: the resume modes of a playback.
public static class CriAtomEx
{
	public enum ResumeMode
	{
		AllPlayback,
		PausedPlayback,
		PreparedPlayback,
	}
}
