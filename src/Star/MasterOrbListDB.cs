/*
 * Unity asset that holds the orb rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class MasterOrbListDB : ScriptableObject
	{
		public MasterOrbListDB_Param[] m_Params;
	}
}
