/*
 * One serializable row that ties a script ID to its array of function parameters.
 */
using System;

namespace Star
{
	[Serializable]
	public class ScriptData_Param
	{
		public int ScriptID;
		public ScriptData_FuncParam[] FuncParam;
	}
}
