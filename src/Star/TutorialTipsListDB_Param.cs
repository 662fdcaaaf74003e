/*
 * One tutorial tip entry, which stores only m_IsAPI as an int.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TutorialTipsListDB_Param
	{
		public int m_IsAPI;
	}
}
