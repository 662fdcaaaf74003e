/*
 * Unity asset that holds the experience table rows, in level order.
 */
using UnityEngine;

namespace Star
{
	public class CharacterExpDB : ScriptableObject
	{
		public CharacterExpDB_Param[] m_Params;
	}
}
