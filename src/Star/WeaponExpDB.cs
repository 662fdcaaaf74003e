/*
 * Unity asset holding the weapon experience table as a serialized row array.
 */
using UnityEngine;

namespace Star
{
	public class WeaponExpDB : ScriptableObject
	{
		public WeaponExpDB_Param[] m_Params;
	}
}
