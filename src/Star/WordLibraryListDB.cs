/*
 * Unity asset holding the word library rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class WordLibraryListDB : ScriptableObject
	{
		public WordLibraryListDB_Param[] m_Params;
	}
}
