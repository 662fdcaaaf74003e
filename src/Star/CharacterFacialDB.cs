/*
 * Unity asset that holds the facial override rows.
 */
using UnityEngine;

namespace Star
{
	public class CharacterFacialDB : ScriptableObject
	{
		public CharacterFacialDB_Param[] m_Params;
	}
}
