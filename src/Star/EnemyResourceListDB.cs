/*
 * Asset holding enemy resource rows, looked up by ID through EnemyResourceListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class EnemyResourceListDB : ScriptableObject
	{
		public EnemyResourceListDB_Param[] m_Params;
	}
}
