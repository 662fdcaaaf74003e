/*
 * Unity asset that holds the flavor text rows for each character.
 */
using UnityEngine;

namespace Star
{
	public class CharacterFlavorTextDB : ScriptableObject
	{
		public CharacterFlavorTextDB_Param[] m_Params;
	}
}
