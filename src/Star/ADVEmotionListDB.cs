/*
 * Unity asset holding an array of ADVEmotionListDB_Param records.
 */
using UnityEngine;

namespace Star
{
	public class ADVEmotionListDB : ScriptableObject
	{
		public ADVEmotionListDB_Param[] m_Params;
	}
}
