/*
 * Asset holding the original character library rows.
 */
using UnityEngine;

namespace Star
{
	public class OriginalCharaLibraryListDB : ScriptableObject
	{
		public OriginalCharaLibraryListDB_Param[] m_Params;
	}
}
