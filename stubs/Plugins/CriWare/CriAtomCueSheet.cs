// Stand-in for CriWare's CriAtomCueSheet: a loaded cue sheet's name and its ACB.
public class CriAtomCueSheet
{
	public string name;
	public CriAtomExAcb acb;

	public CriAtomCueSheet(string name, CriAtomExAcb acb)
	{
		this.name = name;
		this.acb = acb;
	}
}
