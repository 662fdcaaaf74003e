/*
 * Unity asset holding an array of ADVMotionListDB_Param records.
 */
using UnityEngine;

namespace Star
{
	public class ADVMotionListDB : ScriptableObject
	{
		public ADVMotionListDB_Param[] m_Params;
	}
}
