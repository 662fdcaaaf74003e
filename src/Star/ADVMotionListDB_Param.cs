/*
 * Serializable row holding one motion ID string.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVMotionListDB_Param
	{
		public string m_MotionID;
	}
}
