/*
 * Scrambles and unscrambles byte ranges in place with a two-byte key and returns a 16-bit checksum
 * of the plain bytes. MakeCipherCode draws a random key, CipherCode encodes a range with it, and
 * DecodeCode reverses the same range with the same key. For the same plain data and key,
 * CipherCode and DecodeCode return the same checksum, so a caller can compare the two to check
 * decoded data.
 */
using System.Runtime.InteropServices;

namespace Star
{
	/// <summary>
	/// バイナリデータ操作用のユーティリティ
	/// ・暗号化生成
	/// ・特定データを暗号化
	/// </summary>
	public class BinaryFileUtil
	{
		//////////////////////////////////////////////////////////////////////////////////
		//　暗号の鍵生成計算用情報
		//////////////////////////////////////////////////////////////////////////////////
		[StructLayout(LayoutKind.Explicit)]
		public struct TCipherKey
		{
			/// <summary>
			/// m_code overlays both key bytes, so writing one view changes the other; which byte is
			/// the low one depends on the platform byte order, and on little-endian machines m_key0
			/// is the low byte.
			/// </summary>
			[FieldOffset(0)]
			public ushort m_code;
			[FieldOffset(0)]
			public byte m_key0;
			[FieldOffset(1)]
			public byte m_key1;
		}

		//暗号コード制作用
		public static ushort MakeCipherCode()
		{
			TCipherKey work;
			byte[] rand = new byte[2];
			using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create()){
				rng.GetBytes(rand);
			}
			work = new TCipherKey();
			// Each key byte falls in 1..253 (random % 253 gives 0..252, plus 1), so neither key
			// byte is ever zero.
			work.m_key0 = (byte)(rand[0] % 253 + 1);
			work.m_key1 = (byte)(rand[1] % 253 + 1);
		    return work.m_code;
	    }

		//暗号コード展開用
		public static ushort DecodeCode(byte[] pchk, int fsize, ushort fcode, int foffset)
		{
			TCipherKey	dat;
			dat = new TCipherKey();
			TCipherKey	work;
			work = new TCipherKey();
			int	i;
			byte	key;
			dat.m_code = fcode;
			work.m_code = 0;
			// Undoes CipherCode byte by byte with byte wrap-around, for example 20 at index 0 with
			// key0 5 gives 20 - 10 = 10, and sums the decoded bytes into the checksum.
			for(i = 0;i<fsize;i++){
				byte	wk = pchk[i+foffset];
				if((i & 1) != 0){
					key = dat.m_key1;
				}else{
					key = dat.m_key0;
				}
				if((i&2) != 0){
					wk -= key;
				}else{
					wk -= (byte)(key*2);
				}
				if((i & 1) != 0){
					work.m_key1 += wk;
				}else{
					work.m_key0 += wk;
				}
				pchk[i+foffset] = wk;
			}
		    return work.m_code;
	    }

		//暗号コード計算用
		public static ushort CipherCode(byte[] pchk, int fsize, ushort fcode,int foffset)
		{
			TCipherKey	dat;
			dat = new TCipherKey();
			int	i;
			TCipherKey	work;
			work = new TCipherKey();
			dat.m_code = fcode;
			i=0;
			work.m_code = 0;
			byte	key;
			// Even indices use key0 and odd ones use key1; indices 0 and 1 of every four add twice
			// the key and indices 2 and 3 add it once. The checksum sums the plain bytes per
			// parity before encoding, wrapping at 256.
			for(;i<fsize;i++){
				byte	wk = pchk[i+foffset];
				if((i & 1) != 0){
					key = dat.m_key1;
					work.m_key1 += wk;
				}else{
					key = dat.m_key0;
					work.m_key0 += wk;
				}
				if((i&2) != 0){
					pchk[i+foffset] = (byte)(wk + key);
				}else{
					pchk[i+foffset] = (byte)(wk + key*2);
				}
			}
		    return work.m_code;
	    }
	}
}
