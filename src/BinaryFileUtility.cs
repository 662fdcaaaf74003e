/*
 * Converts structs to and from their marshalled byte image through a temporary unmanaged buffer,
 * and writes strings as one byte per character plus a terminating zero. Write and Read both size
 * that buffer with Marshal.SizeOf, so bytes written for a struct type read back with the same
 * type.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

public static class BinaryFileUtility
{
	//////////////////////////////////
	public static void Write<TStruct>(BinaryWriter writer, TStruct s)
		where TStruct : struct
	{
		int wkSize = Marshal.SizeOf(typeof(TStruct));
		Byte[] byteArray = new Byte[wkSize];
		IntPtr ptr = IntPtr.Zero;

		try
		{
			ptr = Marshal.AllocHGlobal(wkSize);
			Marshal.StructureToPtr(s, ptr, false);
			Marshal.Copy(ptr, byteArray, 0, wkSize);
		}
		finally
		{
			// Freeing in finally keeps the buffer from leaking when marshalling throws.
			if (ptr != IntPtr.Zero) { Marshal.FreeHGlobal(ptr); }
		}
		
		writer.Write(byteArray);
	}
	
	//////////////////////////////////////
	public static TStruct Read< TStruct >(BinaryReader reader)
	where TStruct : struct
	{
		int wkSize = Marshal.SizeOf(typeof(TStruct));
		IntPtr ptr = IntPtr.Zero;

		try
		{
			ptr = Marshal.AllocHGlobal(wkSize);
			// At end of stream ReadBytes returns fewer than wkSize bytes, and this copy then
			// throws.
			Marshal.Copy(reader.ReadBytes(wkSize), 0, ptr, wkSize);

			return (TStruct)Marshal.PtrToStructure(ptr, typeof(TStruct));
		}
		finally
		{
			if (ptr != IntPtr.Zero) { Marshal.FreeHGlobal(ptr); }
		}
	}
	
	//////////////////////////////////////
	public static int SizeOf<TStruct>()
	where TStruct : struct
	{
		return Marshal.SizeOf(typeof(TStruct));
	}

	//////////////////////////////////////
	public static void WriteString(BinaryWriter writer, string str)
	{
		Char[] charArray = str.ToCharArray();
		byte[] byteArray = new byte[str.Length + 1];

		for(int i=0; i<str.Length; i++)
		{
			// Only the low eight bits of each char are kept, so "AB" is written as 0x41 0x42 0x00,
			// three bytes.
			byteArray[i] = (byte)charArray[i];
		}

		// NULL文字
		byteArray[str.Length] = 0;
		
		writer.Write(byteArray);
	}
}
