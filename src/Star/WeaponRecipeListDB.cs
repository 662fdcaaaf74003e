/*
 * Unity asset holding the weapon recipe rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class WeaponRecipeListDB : ScriptableObject
	{
		public WeaponRecipeListDB_Param[] m_Params;
	}
}
