using UnityEngine;

namespace Star
{
	/// <summary>
	/// ADVスクリプト: scripts of one bundle, each a list of commands.
	/// </summary>
	public class ScriptData : ScriptableObject
	{
		public ScriptData_Param[] m_Params;
	}
}
