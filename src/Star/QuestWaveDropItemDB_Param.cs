/*
 * Serializable drop row: an ID and its droppable item IDs.
 */
using System;

namespace Star
{
	[Serializable]
	public struct QuestWaveDropItemDB_Param
	{
		public int m_ID;
		public int[] m_DropItemIDs;
	}
}
