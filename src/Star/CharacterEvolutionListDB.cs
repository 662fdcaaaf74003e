/*
 * Unity asset that holds the evolution recipe rows used by the lookup extensions.
 */
using UnityEngine;

namespace Star
{
	public class CharacterEvolutionListDB : ScriptableObject
	{
		public CharacterEvolutionListDB_Param[] m_Params;
	}
}
