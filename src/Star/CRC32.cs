/*
 * Computes the standard reflected CRC-32 (polynomial 0xEDB88320, start value and final XOR
 * 0xFFFFFFFF) of a byte array or of a string's ASCII bytes, using a 256-entry table built on the
 * first call to either overload.
 */
using System.Text;
using UnityEngine;

namespace Star
{
	public static class CRC32
	{
		private const int TABLE_LENGTH = 256;

		private static uint[] crcTable = null;

		private static void BuildCRC32Table()
		{
			crcTable = new uint[TABLE_LENGTH];

			uint crc;

			for( uint i=0;i<TABLE_LENGTH;i++ ) {
				crc = i;

				for( uint j=0;j<8;j++ ){
					// Eight shift-and-xor rounds give the remainder for byte value i.
					crc = ( crc & 1 ) == 0 ? crc >> 1 : 0xEDB88320 ^ crc >> 1;
				}

				crcTable[i] = crc;
			}
		}

		public static uint Calc(byte[] buf)
		{
			if(crcTable == null) BuildCRC32Table();

			uint crc = 0xFFFFFFFF;
			uint len = (uint)buf.Length;
			for( uint i=0;i<len;i++ ) {
				crc = crcTable[( crc ^ buf[i] ) & 0xFF] ^ crc >> 8;
			}
			return crc ^ 0xFFFFFFFF;
		}

		public static uint Calc(string fname)
		{
			if(crcTable == null) BuildCRC32Table();

			// Non-ASCII characters are encoded as '?' before hashing.
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(fname);
			
			uint crc = 0xFFFFFFFF;
			uint len = (uint)bytes.Length;
			for( uint i=0;i<len;i++ ) {
				crc = crcTable[( crc ^ bytes[i] ) & 0xFF] ^ crc >> 8;
			}

			return crc ^ 0xFFFFFFFF;
		}
	}
}
