/*
 * Loads a TextAsset's bytes and unpacks them. The 32-bit seed at byte 0 goes through GetRand to
 * give a 4-byte key, and the 32-bit length at byte 8 sets how many payload bytes to read from
 * offset 16. Key byte i % 4 is subtracted from each payload byte. Serialize reads the result as
 * UTF-8 text, while SerializeBytes returns it raw.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace Galvitia
{
	public class PDBUtility
	{
		private static uint GetRand(uint s)
		{
			uint x = s;
			x = x ^ (x << 11);
			return (uint)(724963956 ^ (x ^ (x >> 8)));
		}

		public static string Serialize(byte[] binaryData)
		{
			uint seed   = System.BitConverter.ToUInt32(binaryData, 0);
			uint length = System.BitConverter.ToUInt32(binaryData, 8);

			uint rand = GetRand(seed);
			byte[] randByte = System.BitConverter.GetBytes(rand);
			byte[] buf = new byte[length];
			for (uint i = 0; i < length; i++)
			{
				// The byte cast wraps the subtraction, so payload 0x02 minus key byte 0x05 gives
				// 0xFD; payload bytes 4 to 7 reuse key bytes 0 to 3.
				buf[i] = (byte)(binaryData[16 + i] - randByte[i % 4]);
			}

			string text = System.Text.Encoding.GetEncoding("utf-8").GetString(buf);

			return text;
		}

		public static byte[] SerializeBytes(byte[] binaryData)
		{
			uint seed = System.BitConverter.ToUInt32(binaryData, 0);
			uint length = System.BitConverter.ToUInt32(binaryData, 8);
			
			uint rand = GetRand(seed);
			byte[] randByte = System.BitConverter.GetBytes(rand);
			byte[] buf = new byte[length];
			for (uint i = 0; i < length; i++)
			{
				buf[i] = (byte)(binaryData[16 + i] - randByte[i % 4]);
			}
			
			return buf;
		}

		public static byte[] Load(string path)
		{
			byte[] backData = null;
			try
			{
				// A missing asset gives null, so reading its bytes throws and the catch below
				// returns null.
				TextAsset textData = (TextAsset)Resources.Load(path);
				backData = new byte[textData.bytes.Length];
				for(int x = 0;x < backData.Length;x++){
					backData[x] = textData.bytes[x];
				}
			}
			catch (System.Exception e)
			{
				Debug.Log("PDB File Read Error!!!!\n" + Application.dataPath + path);
				Debug.Log(e);
				return null;
			}
			return backData;
		}
	}

}
