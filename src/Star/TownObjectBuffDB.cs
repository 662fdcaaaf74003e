/*
 * Asset holding the town object buff entries, searched by ID through
 * TownObjectBuffDB_Ext.GetParam.
 */
using UnityEngine;

namespace Star
{
	public class TownObjectBuffDB : ScriptableObject
	{
		public TownObjectBuffDB_Param[] m_Params;
	}
}
