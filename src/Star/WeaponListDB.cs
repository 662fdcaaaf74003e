/*
 * Unity asset holding the weapon master list as a serialized row array.
 */
using UnityEngine;

namespace Star
{
	public class WeaponListDB : ScriptableObject
	{
		public WeaponListDB_Param[] m_Params;
	}
}
