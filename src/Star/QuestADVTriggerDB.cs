/*
 * Asset holding quest ADV trigger rows, searched by type and value.
 */
using UnityEngine;

namespace Star
{
	public class QuestADVTriggerDB : ScriptableObject
	{
		public QuestADVTriggerDB_Param[] m_Params;
	}
}
