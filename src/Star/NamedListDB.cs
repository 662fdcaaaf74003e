/*
 * Asset holding named character rows, searched by NamedListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class NamedListDB : ScriptableObject
	{
		public NamedListDB_Param[] m_Params;
	}
}
