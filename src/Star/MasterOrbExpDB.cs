/*
 * Unity asset that holds the orb experience rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class MasterOrbExpDB : ScriptableObject
	{
		public MasterOrbExpDB_Param[] m_Params;
	}
}
