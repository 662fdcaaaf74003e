// Stand-in for CriWare's CriAtom: the table of loaded cue sheets, looked up by name.
using System.Collections.Generic;

public static class CriAtom
{
	private static readonly Dictionary<string, CriAtomCueSheet> s_CueSheets = new Dictionary<string, CriAtomCueSheet>();

	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
	{
		CriAtomCueSheet cueSheet = new CriAtomCueSheet(name, new CriAtomExAcb(acbFile, awbFile));
		s_CueSheets[name] = cueSheet;
		return cueSheet;
	}

	public static void RemoveCueSheet(string name)
	{
		s_CueSheets.Remove(name);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomCueSheet cueSheet;
		if (cueSheetName != null && s_CueSheets.TryGetValue(cueSheetName, out cueSheet))
		{
			return cueSheet.acb;
		}
		return null;
	}
}
