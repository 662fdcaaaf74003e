namespace Star
{
	/// <summary>
	/// One serializer for reading and writing: BinaryReader fills each ref from its buffer and
	/// BinaryWrite records each value, so one Serialize method serves both directions.
	/// </summary>
	public abstract class BinaryIO
	{
		public abstract int Enum(System.Enum fkey, System.Type ftype);
		public abstract void Bool(ref bool fkey);
		public abstract void Byte(ref byte fkey);
		public abstract void Short(ref short fkey);
		public abstract void Int(ref int fkey);
		public abstract void Long(ref long fkey);
		public abstract void Float(ref float fkey);
		public abstract void String(ref string fkey);
		public abstract void ByteTable(ref byte[] fkey);
		public abstract void ShortTable(ref short[] fkey);
		public abstract void IntTable(ref int[] fkey);
	}
}
