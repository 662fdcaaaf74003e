/*
 * Keeps one in-memory record of account values (UUID, access token, a code and a confirmed
 * version) and stores it in a file under Application.persistentDataPath, with a second file
 * holding the previous copy. Save packs the record with MsgPack and AES-encrypts it under a fixed
 * key and a fresh random 16-character IV. It then writes a header int, the scrambled IV and the
 * ciphertext, and Load reads them back in the same order. A version byte in the header decides
 * whether the file is read or both files are deleted, and a failed read retries from the backup
 * file.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Star
{
	public class AccessSaveData
	{
		public enum SaveDataVersion
		{
			_170404 = 17,
			_170713 = 18,
			_171101 = 19,

			_latest = 20,
		}
		/// <summary>
		/// Only the low byte of this value survives the header packing, so it must stay within
		/// 0-255 to round-trip through Save and Load.
		/// </summary>
		private readonly SaveDataVersion m_LatestVersion = SaveDataVersion._171101;	// [注意]バージョン番号を変えると、すべてのユーザーのデータが吹き飛びます(デバッグ中に変える場合は事前にサーバー側の工程を済ませていてね)

		public enum Amount
		{
			High,
			Middle,
			Low,
		}

		/// <summary>
		/// Its UTF-8 bytes are used directly as the AES key by both EncryptAes and DecryptAes, so
		/// it must be identical on both sides and encode to a byte length the cipher accepts.
		/// </summary>
		static readonly string EncryptKey = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE"; // わざと12文字以外のキー長を使う(12文字の単純なキー長の暗号を使うならRijnadaelManaged以外の暗号クラスを使うべき。

		/// <summary>
		/// The random password also serves as the AES IV; 16 ASCII characters give the 16 bytes
		/// that a 128-bit block needs.
		/// </summary>
		static readonly int EncryptPasswordCount = 16;										// 暗号キーの作り直しを行う頻度。16文字に1回。

		static readonly string FilePrefix = string.Empty;
		/// <summary>
		/// Save rewrites this path, and the previous contents are copied to SaveFileBak first.
		/// </summary>
		static readonly string SaveFile = Application.persistentDataPath + "/" + FilePrefix + "a.d";
		static readonly string SaveFileBak = Application.persistentDataPath + "/" + FilePrefix + "a.d2";

		/// <summary>
		/// All 62 characters are ASCII, so each encodes to one UTF-8 byte and the password's byte
		/// length equals its character count.
		/// </summary>
		static readonly string PasswordChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		//////////////////////////////////////////////////////////////////////
		// セーブデータ
		//////////////////////////////////////////////////////////////////////

		class SaveData
		{
			public int m_ConfirmedVer = 0;
			public string m_UUID = null;
			public string m_AccessToken = null;
			public string m_MyCode = null;

			//---------------------
			// ゲーム固有のもの.

			public SaveData()	{ Reset(); }

			/// <summary>
			/// The constructor calls this, so a new instance and a reset one hold the same 0 and
			/// null values.
			/// </summary>
			public void Reset()
			{
				this.m_ConfirmedVer = 0;
				this.m_UUID = null;
				this.m_AccessToken = null;
				this.m_MyCode = null;
			}
		}

		//////////////////////////////////////////////////////////////////////
		// セーブデータのアクセスクラス
		//////////////////////////////////////////////////////////////////////

		public static AccessSaveData Inst
		{
			get { return instance; }
		}
		/// <summary>
		/// Created once when the class is first used; the protected constructor keeps other code
		/// from making more.
		/// </summary>
		static readonly AccessSaveData instance = new AccessSaveData();
		protected AccessSaveData(){}

		/// <summary>
		/// The properties below read and write this object directly, and Load replaces it with a
		/// newly unpacked instance.
		/// </summary>
		SaveData m_SaveData = new SaveData();

		public string UUID
		{
			get { return this.m_SaveData.m_UUID; }
			set { this.m_SaveData.m_UUID = value; }
		}
		public string AccessToken
		{
			get { return this.m_SaveData.m_AccessToken; }
			set { this.m_SaveData.m_AccessToken = value; }
		}
		public int ConfirmedVer
		{
			get { return this.m_SaveData.m_ConfirmedVer; }
			set { this.m_SaveData.m_ConfirmedVer = value; }
		}
		public string MyCode
		{
			get { return this.m_SaveData.m_MyCode; }
			set { this.m_SaveData.m_MyCode = value; }
		}

		// 旧バージョン用のセーブデータを破棄して処理を通過させる為のフラグ.
		public bool SaveDataAutoDelete { get; set; }

		// セーブ変数のリセット.ゲーム固有の処理.
		public void Reset()
		{
			if( m_SaveData != null )
			{
				m_SaveData.Reset();
			}
		}

		// セーブ.
		public void Save()
		{
			// Packing runs before any file operation, so a packing failure leaves both files
			// untouched.
			MsgPack.ObjectPacker mgr = new MsgPack.ObjectPacker();
			byte[] byteArray = mgr.Pack(this.m_SaveData);

			// バックアップ.
			if( File.Exists(SaveFile) )
			{
				// The copy is made before the main file is truncated, so if writing fails the last
				// good save remains in the backup for Load to fall back to.
				File.Copy( SaveFile, SaveFileBak, true ); // 既存のファイルを上書きする
			}

			try
			{
				string password;
				byte[] encryptByteArray;
				// A new password is made on every call, so the IV differs on every save.
				EncryptAes( byteArray, EncryptKey, EncryptPasswordCount, out password, out encryptByteArray );

				using (FileStream fs = new FileStream(SaveFile, FileMode.Create, FileAccess.Write))
				{
					using (BinaryWriter bw = new BinaryWriter(fs))
					{
						// Random header int whose low 7 bits become an offset that hides the
						// password length; bits 8-15 are then overwritten with the version.
						// Range's upper bound is exclusive.
						int value = UnityEngine.Random.Range(int.MinValue + 1, int.MaxValue);
						byte rand = (byte)(value & 0x7f);					// 暗号キーに使う為の16文字のパスワードの長さ.

						// The mask clears bits 8-15 only, so the low byte keeps rand for Load to
						// recover. Example: version 19 becomes 0x1300 after the shift and is ORed
						// into those bits.
						value &= unchecked((int)0xffff00ff);				// 下位バイトには暗号キーの長さを入れる.
						value |= 0x00ff00 & ((short)m_LatestVersion << 8);	// 中位バイトにはセーブデータのバージョン.
						bw.Write(value);

						byte[] passBytes = System.Text.Encoding.UTF8.GetBytes(password);
						// Each byte is shifted by 96 plus its index, wrapping modulo 256, and Load
						// subtracts the same amounts. Example: 'a' (97) at index 0 is stored as
						// 193, and at index 1 as 194.
						for( int i = 0; i < passBytes.Length; i++ ) { passBytes[i] += (byte)(96 + (byte)i); }
						// 16 plus at most 127 is at most 143, so the sum never wraps and Load gets
						// 16 back by subtracting rand.
						bw.Write((byte)(passBytes.Length + rand));
						bw.Write(passBytes);

						// The length prefix lets Load read exactly the ciphertext.
						bw.Write(encryptByteArray.Length);
						bw.Write(encryptByteArray);
					}
				}
			}
			catch( System.Exception )
			{
				throw;
			}
		}

		// ロード.
		public void Load()
		{
			Load( SaveFile );
		}

		/// <summary>
		/// Returns false when the file is missing, or when both it and the backup fail to read.
		/// Returns true after loading, or after deleting a file of another version.
		/// </summary>
		public bool Load( string path )
		{
			if( !File.Exists(path) ) return false;

			string password = null;
			byte[] encryptByteArray = null;
			bool discard = false;
			int saveDataVersion = 0;

			try
			{
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs))
					{
						int value = br.ReadInt32();

						// These are the same low 7 bits that Save added to the length byte.
						byte rand = (byte)(value & 0x7f);						// 暗号キーを作り直している最中かどうかを見極める.
						saveDataVersion = ( value & 0x00ff00 ) >> 8;			// セーブデータのバージョンを分岐させて保存.
						// A mismatch stops parsing here, so files of another version are never
						// decrypted.
						if( saveDataVersion != (int)m_LatestVersion )
						{
							// セーブデータを破棄する.
							discard = true;
						}
						else
						{
							// ReadByte returns 0-255 as an int, so subtracting rand gives the
							// password length, which is 16 for files written by Save.
							int numChar = br.ReadByte() - rand;
							encryptByteArray = br.ReadBytes(numChar);
							// This undoes Save's per-byte shift, and the byte arithmetic wraps
							// back to the original values.
							for( int i = 0; i < encryptByteArray.Length; i++ ) { encryptByteArray[i] -= (byte)(96 + (byte)i); }
							password = System.Text.Encoding.UTF8.GetString(encryptByteArray);

							numChar = br.ReadInt32();
							encryptByteArray = br.ReadBytes(numChar);
						}
					}

					if( !discard )
					{
						MsgPack.ObjectPacker mgr = new MsgPack.ObjectPacker();
						byte[] byteArray;
						// A wrong key or IV, or corrupt data, can throw here, which sends control
						// to the backup path below.
						DecryptAes( encryptByteArray, EncryptKey, password, out byteArray );
						this.m_SaveData = mgr.Unpack<SaveData>(byteArray);
					}
				}
			}
			catch
			{
				// バックアップから再ロードする.				
				bool bak = false;
				// The check stops recursion when the backup itself is the file being read, so the
				// chain ends after one retry.
				if( SaveFileBak != path )
				{
					bak = Load( SaveFileBak );
				}
				// When the backup loaded, control leaves the catch and continues to the checks
				// below.
				if( !bak )
				{
					return false;
				}
			}

			if(discard)
			{
				// セーブデータ削除.
				DeleteAllSaveData();
				// Callers see true with this flag set, while the in-memory values stay whatever
				// they were before this call.
				SaveDataAutoDelete = true;
				return true;
			}
			AfterLoad();
			return true;
		}

		public void DeleteAllSaveData()
		{
			DeleteSaveData( SaveFile );
			DeleteSaveData( SaveFileBak );
		}

		public void DeleteSaveData(string path)
		{
			if( File.Exists(path) )
			{
				File.Delete(path);
			}
		}

		// ロード後の処理.
		private void AfterLoad()
		{
		}

		private static void EncryptAes( byte[] src, string encryptKey, int pwSize, out string pw, out byte[] dst )
		{
			// The password doubles as the IV, so it must be stored next to the ciphertext, which
			// Save does.
			pw = CreatePassword(pwSize);
			dst = null;

			using (RijndaelManaged aes = new RijndaelManaged())
			{
				aes.Padding = PaddingMode.PKCS7;
				aes.Mode = CipherMode.CBC;
				aes.KeySize = 256;
				aes.BlockSize = 128;

				byte[] key = System.Text.Encoding.UTF8.GetBytes(encryptKey);
				byte[] iv = System.Text.Encoding.UTF8.GetBytes(pw);

				// 共通鍵と初期化ベクトルを生成して結合ストリーム作成
				using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
				{
					using (MemoryStream ms = new MemoryStream())
					{
						using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
						{
							cs.Write( src, 0, src.Length );
							// This writes the final PKCS7-padded block before the buffer is
							// copied; without it the last block would be missing from dst.
							cs.FlushFinalBlock();
							dst = ms.ToArray();
						}
					}
				}
			}
		}

		private static void DecryptAes( byte[] src, string encryptKey, string pw, out byte[] dst )
		{
			// Ciphertext is at least as long as the plaintext, so this buffer always fits, and
			// bytes past the decrypted length stay zero.
			dst = new byte[src.Length];

            using (RijndaelManaged aes = new RijndaelManaged())
			{
				aes.Padding = PaddingMode.PKCS7;
				aes.Mode = CipherMode.CBC;
				aes.KeySize = 256;
				aes.BlockSize = 128;

				byte[] key = System.Text.Encoding.UTF8.GetBytes(encryptKey);
				byte[] iv = System.Text.Encoding.UTF8.GetBytes(pw);

				// 共通鍵と初期化ベクトルを生成して結合ストリーム作成
				using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
				{
					using (MemoryStream ms = new MemoryStream(src))
					{
						using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
						{
							// With throwOnEndOfStream false, reading stops at the end of the
							// decrypted data instead of throwing when fewer bytes than the buffer
							// size come out.
							cs.ReadAtLeast(dst, dst.Length, false);
						}
					}
				}
			}
		}

		private static string CreatePassword(int count)
		{
			StringBuilder sb = new StringBuilder(count);

			// The loop direction has no effect; it just runs count times. Range's upper bound is
			// exclusive, so every index is valid.
			for( int i = count - 1; i >= 0; i-- )
			{
				char c = PasswordChars[UnityEngine.Random.Range(0, PasswordChars.Length)];
				sb.Append(c);
			}

			return sb.ToString();
		}
	}
}
