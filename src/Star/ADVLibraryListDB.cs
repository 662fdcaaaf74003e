/*
 * Unity asset holding the library list rows, searched by ADVLibraryListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class ADVLibraryListDB : ScriptableObject
	{
		public ADVLibraryListDB_Param[] m_Params;
	}
}
