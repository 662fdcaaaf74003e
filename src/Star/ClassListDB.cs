/*
 * Asset holding one row per class, looked up through ClassListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class ClassListDB : ScriptableObject
	{
		public ClassListDB_Param[] m_Params;
	}
}
