/*
 * Asset listing every town object definition, searched by ID in TownObjectListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class TownObjectListDB : ScriptableObject
	{
		public TownObjectListDB_Param[] m_Params;
	}
}
