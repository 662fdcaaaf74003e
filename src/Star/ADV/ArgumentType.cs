namespace Star.ADV
{
	/// <summary>
	/// ScriptData_FuncParam.argTypeN: the type a command argument is converted to.
	/// </summary>
	public enum ArgumentType
	{
		SBYTE,
		SHORT,
		INT,
		LONG,
		BYTE,
		USHORT,
		UINT,
		ULONG,
		FLOAT,
		DOUBLE,
		CHARACTER,
		STRING,
		BOOLEAN,
	}
}
