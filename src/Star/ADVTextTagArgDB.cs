/*
 * Unity asset holding the rows of tag argument reference names.
 */
using UnityEngine;

namespace Star
{
	public class ADVTextTagArgDB : ScriptableObject
	{
		public ADVTextTagArgDB_Param[] m_Params;
	}
}
