/*
 * Asset holding numeric definition values that StarDefineDB_Ext.GetValue reads by enum index.
 */
using UnityEngine;

namespace Star
{
	public class StarDefineDB : ScriptableObject
	{
		public StarDefineDB_Param[] m_Params;
	}
}
