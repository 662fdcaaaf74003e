/*
 * Unity asset holding the scenario list rows, searched by ADVListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class ADVListDB : ScriptableObject
	{
		public ADVListDB_Param[] m_Params;
	}
}
