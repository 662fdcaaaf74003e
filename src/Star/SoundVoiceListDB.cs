/*
 * Unity asset holding voice rows indexed by voice ID.
 */
using UnityEngine;

namespace Star
{
	public class SoundVoiceListDB : ScriptableObject
	{
		public SoundVoiceListDB_Param[] m_Params;
	}
}
