/*
 * One town shop list entry, which stores only its ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TownShopListDB_Param
	{
		public int m_ID;
	}
}
