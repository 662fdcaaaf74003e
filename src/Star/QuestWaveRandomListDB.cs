/*
 * Asset holding random wave groups, searched by random ID.
 */
using UnityEngine;

namespace Star
{
	public class QuestWaveRandomListDB : ScriptableObject
	{
		public QuestWaveRandomListDB_Param[] m_Params;
	}
}
