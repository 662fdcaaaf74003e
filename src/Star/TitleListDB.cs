/*
 * Asset holding the title list rows that TitleListDB_Ext searches.
 */
using UnityEngine;

namespace Star
{
	public class TitleListDB : ScriptableObject
	{
		public TitleListDB_Param[] m_Params;
	}
}
