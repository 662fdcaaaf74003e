/*
 * Unity asset that holds the master rows for each character.
 */
using UnityEngine;

namespace Star
{
	public class CharacterListDB : ScriptableObject
	{
		public CharacterListDB_Param[] m_Params;
	}
}
