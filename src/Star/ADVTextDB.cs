/*
 * Unity asset holding an array of text and voice label rows.
 */
using UnityEngine;

namespace Star
{
	public class ADVTextDB : ScriptableObject
	{
		public ADVTextDB_Param[] m_Params;
	}
}
