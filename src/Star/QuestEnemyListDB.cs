/*
 * Asset holding quest enemy rows, searched by enemy ID.
 */
using UnityEngine;

namespace Star
{
	public class QuestEnemyListDB : ScriptableObject
	{
		public QuestEnemyListDB_Param[] m_Params;
	}
}
