/*
 * Unity asset holding cue sheet names indexed by cue sheet ID.
 */
using UnityEngine;

namespace Star
{
	public class SoundCueSheetDB : ScriptableObject
	{
		public SoundCueSheetDB_Param[] m_Params;
	}
}
