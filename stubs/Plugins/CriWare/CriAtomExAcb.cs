// Stand-in for CriWare's CriAtomExAcb: a cue sheet's ACB file; the placeholder sheets here hold any named cue.
public class CriAtomExAcb
{
	private readonly string m_AcbFile;
	private readonly string m_AwbFile;

	public CriAtomExAcb(string acbFile, string awbFile)
	{
		m_AcbFile = acbFile;
		m_AwbFile = awbFile;
	}

	public bool Exists(string cueName)
	{
		return !string.IsNullOrEmpty(cueName);
	}
}
