/*
 * Asset holding the text table rows defined by TextDB_Param.
 */
using UnityEngine;

namespace Star
{
	public class TextDB : ScriptableObject
	{
		public TextDB_Param[] m_Params;
	}
}
