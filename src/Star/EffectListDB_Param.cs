/*
 * One row mapping an effect ID to its pack; an empty pack means none.
 */
using System;

namespace Star
{
	[Serializable]
	public struct EffectListDB_Param
	{
		public string m_EffectID;
		public string m_PackName;
	}
}
