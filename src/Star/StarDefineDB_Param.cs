/*
 * One serialized row of StarDefineDB, holding a single float value.
 */
using System;

namespace Star
{
	[Serializable]
	public struct StarDefineDB_Param
	{
		public float m_Value;
	}
}
