/*
 * Asset holding wave drop rows, searched by drop ID.
 */
using UnityEngine;

namespace Star
{
	public class QuestWaveDropItemDB : ScriptableObject
	{
		public QuestWaveDropItemDB_Param[] m_Params;
	}
}
