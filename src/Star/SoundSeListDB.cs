/*
 * Unity asset holding SE rows indexed by SE ID.
 */
using UnityEngine;

namespace Star
{
	public class SoundSeListDB : ScriptableObject
	{
		public SoundSeListDB_Param[] m_Params;
	}
}
