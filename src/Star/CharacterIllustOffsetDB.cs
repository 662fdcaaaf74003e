/*
 * Unity asset that holds the illustration offset rows for each character.
 */
using UnityEngine;

namespace Star
{
	public class CharacterIllustOffsetDB : ScriptableObject
	{
		public CharacterIllustOffsetDB_Param[] m_Params;
	}
}
