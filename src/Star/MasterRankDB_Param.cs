/*
 * One rank row: the next-level experience and a store review value.
 */
using System;

namespace Star
{
	[Serializable]
	public struct MasterRankDB_Param
	{
		public int m_NextExp;
		public int m_StoreReview;
	}
}
