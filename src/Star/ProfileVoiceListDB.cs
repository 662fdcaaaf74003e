/*
 * Asset holding the profile voice rows.
 */
using UnityEngine;

namespace Star
{
	public class ProfileVoiceListDB : ScriptableObject
	{
		public ProfileVoiceListDB_Param[] m_Params;
	}
}
