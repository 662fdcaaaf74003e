/*
 * Unity asset holding voice control rows indexed by enum.
 */
using UnityEngine;

namespace Star
{
	public class SoundVoiceControllListDB : ScriptableObject
	{
		public SoundVoiceControllListDB_Param[] m_Params;
	}
}
