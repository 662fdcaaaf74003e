/*
 * Asset holding the tips table rows defined by TipsDB_Param.
 */
using UnityEngine;

namespace Star
{
	public class TipsDB : ScriptableObject
	{
		public TipsDB_Param[] m_Params;
	}
}
