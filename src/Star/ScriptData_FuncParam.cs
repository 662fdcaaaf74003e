using System;

namespace Star
{
	/// <summary>
	/// One command: its name and up to six arguments, each a value and an ArgumentType.
	/// </summary>
	[Serializable]
	public class ScriptData_FuncParam
	{
		public string funcName;
		public int argNum;
		public int argType1;
		public string m_value1;
		public int argType2;
		public string m_value2;
		public int argType3;
		public string m_value3;
		public int argType4;
		public string m_value4;
		public int argType5;
		public string m_value5;
		public int argType6;
		public string m_value6;
	}
}
