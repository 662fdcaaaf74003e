/*
 * Asset holding quest wave rows, searched by wave ID.
 */
using UnityEngine;

namespace Star
{
	public class QuestWaveListDB : ScriptableObject
	{
		public QuestWaveListDB_Param[] m_Params;
	}
}
