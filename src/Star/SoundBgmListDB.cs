/*
 * Unity asset holding BGM rows indexed by BGM ID.
 */
using UnityEngine;

namespace Star
{
	public class SoundBgmListDB : ScriptableObject
	{
		public SoundBgmListDB_Param[] m_Params;
	}
}
