/*
 * Keeps per-day records of reserved room characters and of characters that have run an action. The
 * action records and the schedule time are saved to a small binary cache file. GetManager builds
 * the single instance on first use and reloads the file. SaveActionChara rewrites the file after
 * each new record, and ChkUpPlayTime clears both lists and saves when the schedule time moves to
 * another day.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Star
{
	public class SystemScheduleLinkManager
	{
		public class RoomReserveChara
		{
			public long		m_ManageID;
		}

		public class RoomActionChara
		{
			public long			m_ManageID;
			public int			m_ActionKey;

			public const int	VERSION = 0;

			public void Serialize( BinaryIO pio )
			{
				pio.Long( ref m_ManageID );
				pio.Int( ref m_ActionKey );
			}
		}
		
		/// <summary>
		/// Serialize puts key, version, flag and size in that order, and that sets the on-disk
		/// order whatever the field order. m_Size is the length of the payload that follows.
		/// </summary>
		public class FileHeader
		{
			public int			m_Size;
			public short		m_Key;
			public byte			m_Flag;
			public byte			m_Ver;

			public void SetTagKey( eSaveTagKey fkey , int fsize , byte flags )
			{
				m_Key  = (short)fkey;
				m_Size = fsize;
				m_Flag = flags;
			}
			
			public void Serialize( BinaryIO pio )
			{
				pio.Short( ref m_Key );
				pio.Byte( ref m_Ver );
				pio.Byte( ref m_Flag );
				pio.Int( ref m_Size );
			}
		}

		/// <summary>
		/// Leading block of the cache file: the payload size, key and check value, which MakeCliper
		/// stores in the first 8 bytes.
		/// </summary>
		public class FileCliperHeader
		{
			public int			m_Size;
			public UInt16		m_KeyCode;
			public UInt16		m_ChkSum;

			public byte[]		m_Data;

			public FileCliperHeader()
			{
			}

			public void Serialize( BinaryIO pio )
			{
				pio.Int( ref m_Size );
				short sval = (short)m_KeyCode;
				pio.Short( ref sval );
				m_KeyCode = (UInt16)sval;
				sval = (short)m_ChkSum;
				pio.Short( ref sval );
				m_ChkSum = (UInt16)sval;
			}

			/// <summary>
			/// Call only after every record is written, because the size and check value cover the
			/// whole payload; afterwards m_Data holds the bytes to store.
			/// </summary>
			public void MakeCliper( BinaryWrite pio )
			{
				//セーブバッファ全体をいったんとる
				m_Data = pio.PackToByte();
				//実サイズを書き変える ヘッダは除外
				m_Size = m_Data.Length - 8;
				
				//キーを新しく作る
				m_KeyCode = BinaryFileUtil.MakeCipherCode();
				//チェックサム作る
				m_ChkSum = BinaryFileUtil.CipherCode( m_Data , m_Size , m_KeyCode , 8 );

				//先行バッファの上書き
				Buffer.BlockCopy( BitConverter.GetBytes( m_Size )    , 0 , m_Data , 0 , 4 );
				Buffer.BlockCopy( BitConverter.GetBytes( m_KeyCode ) , 0 , m_Data , 4 , 2 );
				Buffer.BlockCopy( BitConverter.GetBytes( m_ChkSum )  , 0 , m_Data , 6 , 2 );
			}
			
			/// <summary>
			/// True only when the value computed from the read buffer, using the stored key and
			/// size, equals the stored check value; otherwise ReadBackUpFile skips the records.
			/// </summary>
			public bool CliperChk( BinaryReader pio )
			{
				return BinaryFileUtil.DecodeCode( pio.m_Buffer , m_Size , m_KeyCode , 8 ) == m_ChkSum;
			}
		}

		public class SystemTimeKey
		{
			public long		m_Times;

			public void Serialize( BinaryIO pio )
			{
				pio.Long( ref m_Times );
			}
		}

		public enum eSaveTagKey
		{
			End,

			TimeKey,
			ActionTag,
		};
		
		public int					m_ReserveIndexCount;
		public int					m_ReserveSubIndexCount;
		public List<RoomReserveChara>	m_ReserveTable = new List<RoomReserveChara>();

		public List<RoomActionChara> m_RoomActionKey = new List<RoomActionChara>();

		public string		m_CashFileName;
		public static SystemScheduleLinkManager	Inst;

		/// <summary>
		/// Creates the single instance lazily and restores the action records from the cache file
		/// before returning it.
		/// </summary>
		public static SystemScheduleLinkManager GetManager()
		{
			if( Inst == null )
			{
				Inst = new SystemScheduleLinkManager();
				Inst.CreateCashFileName();
				Inst.ReadBackUpFile();
			}
			return Inst;
		}

		private void CreateCashFileName()
		{
			string filename = "TRLocalCash.dat";
			
			// The file sits in the persistent data folder under a Base64 form of a fixed name,
			// with a .www extension.
			m_CashFileName = Application.persistentDataPath + "/" + Convert.ToBase64String( Encoding.ASCII.GetBytes( filename ) ) + ".www";
		}

		/// <summary>
		/// A ScheduleTime of 0 means unset, so the current system time in seconds is returned
		/// instead.
		/// </summary>
		public static long GetChkUpPlayTime()
		{
			UserFieldCharaData furdat = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara;
			long ftimes = furdat.ScheduleTime;

			if( ftimes == 0 )
			{//イマを入れておく
				ftimes = ScheduleTimeUtil.GetSystemTimeSec();
			}
			return ftimes;
		}

		/// <summary>
		/// Uses Inst directly, so GetManager must have run before a day change reaches this branch.
		/// </summary>
		public static void ChkUpPlayTime( long fsettingtime )
		{
			UserFieldCharaData furdat = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara;

			//キー取得して日付がこさしてたら中身消去
			if( furdat.ScheduleTime != 0 
			&& ScheduleTimeUtil.GetDayKey( furdat.ScheduleTime ) != ScheduleTimeUtil.GetDayKey( fsettingtime ) )
			{
				Inst.ClearReserveSave();
				Inst.SaveBackUpFile();
			}
			furdat.ScheduleTime = fsettingtime;
		}

		public void ReadBackUpFile()
		{
			if( System.IO.File.Exists( m_CashFileName ) == true ) 
			{
				BinaryFileReader buffio = new BinaryFileReader();
				
				if( buffio.OpenFile( m_CashFileName ) == true ) 
				{
					buffio.ReadFile();
					
					FileCliperHeader header = new FileCliperHeader();
					header.Serialize( buffio );
					//解析側の関数を呼び出す
					if( header.CliperChk( buffio ) == true )
					{
						//カスタムセーブファイル読み出し
						ReadCustomCashFile( buffio );
					}
					buffio.CloseFile();
				}
			}
		}

		private void ReadCustomCashFile( BinaryReader preader )
		{
			FileHeader header = new FileHeader();
			SystemTimeKey stimekey;
			RoomActionChara playerank;

			header.Serialize( preader );

			while( true )
			{
				// The position is saved before the payload and restored after it, then moved on by
				// m_Size. The next header is therefore found from the recorded size, not from how
				// much the case read.
				preader.PushPoint( preader.m_FilePoint );

				switch( (eSaveTagKey)header.m_Key )
				{
				case eSaveTagKey.End:
					break;
				case eSaveTagKey.TimeKey:
					stimekey = new SystemTimeKey();
					stimekey.Serialize( preader );
					break;
				case eSaveTagKey.ActionTag:
					playerank = new RoomActionChara();
					playerank.Serialize( preader );
					m_RoomActionKey.Add( playerank );
					break;
				}
				
				preader.PopPoint();
				preader.Offset( header.m_Size );
				
				// Stops at the end of the data or on a header with flag 0, which
				// WriteCustomCashFile gives only to the End record.
				if( preader.IsEOF() == true	//しゅうりょう
						|| header.m_Flag == 0 )
				{
					break;
				}

				header.Serialize( preader );
			}
		}

		public void SaveBackUpFile()
		{
			BinaryWrite buffio = new BinaryWrite();
			
			FileCliperHeader header = new FileCliperHeader();
			// Writes a zeroed cipher header first, to reserve the 8 bytes that MakeCliper later
			// overwrites.
			header.Serialize( buffio );
			
			//カスタムセーブファイル書き込み
			WriteCustomCashFile( buffio );
			
			//あたらしい暗号コードで上書き
			header.MakeCliper( buffio );
			
			//ファイル自体は書き出さずに置いておき、予約的な動きで書き出す
			SystemFileWriteManager.GetManager().EntryFileWrite( m_CashFileName , header.m_Data );

		}

		private void WriteCustomCashFile( BinaryWrite pwriter )
		{
			FileHeader header = new FileHeader();
			
			// The sizes match the payloads: 8 for one long time value and 12 for a long ID plus an
			// int key. The reader relies on them to skip ahead.
			header.SetTagKey( eSaveTagKey.TimeKey , 8 , 1 );
			header.Serialize( pwriter );
			SystemTimeKey stimekey = new SystemTimeKey();
			UserFieldCharaData furdat = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara;
			stimekey.m_Times = furdat.ScheduleTime;
			stimekey.Serialize( pwriter );
			
			for( int j = 0 ; j < m_RoomActionKey.Count ; j++ )
			{
				header.SetTagKey( eSaveTagKey.ActionTag , (12) , 1 );
				header.Serialize( pwriter );
				m_RoomActionKey[j].Serialize( pwriter );
			}

			//おわりを書く
			header.SetTagKey( eSaveTagKey.End , 0 , 0 );
			header.Serialize( pwriter );
		}

		public bool IsReserveChara( long fmanageid )
		{
			int i, max = m_ReserveTable.Count;
			
			for( i = 0 ; i < max ; i++ )
			{
				if( m_ReserveTable[i].m_ManageID == fmanageid )
				{
					return true;
				}
			}

			return	false;
		}

		/// <summary>
		/// The reserve table lives in memory only; the cache file holds just the time and action
		/// records.
		/// </summary>
		public void SaveReserveChara( long fmanageid )
		{
			int i, max = m_ReserveTable.Count;
			
			for( i = 0 ; i < max ; i++ )
			{
				if( m_ReserveTable[i].m_ManageID == fmanageid )
				{
					return;
				}
			}
			RoomReserveChara	st = new RoomReserveChara();
			st.m_ManageID = fmanageid;
			
			m_ReserveTable.Add( st );
		}

		/// <summary>
		/// Matches on the action key alone, whichever character holds it.
		/// </summary>
		public bool IsActionChara( int factionkey )
		{
			int i, max = m_RoomActionKey.Count;
			
			for( i = 0 ; i < max ; i++ )
			{
				if( m_RoomActionKey[i].m_ActionKey == factionkey )
				{
					return true;
				}
			}
			
			return	false;
		}

		/// <summary>
		/// A repeated pair of character and key is ignored. A new pair is added, and the whole
		/// cache file is saved again.
		/// </summary>
		public void SaveActionChara( long fmanageid , int factionkey )
		{
			int i, max = m_RoomActionKey.Count;
			
			for( i = 0 ; i < max ; i++ )
			{
				if( m_RoomActionKey[i].m_ManageID == fmanageid && m_RoomActionKey[i].m_ActionKey == factionkey )
				{
					return;
				}
			}
			RoomActionChara	st = new RoomActionChara();
			st.m_ManageID = fmanageid;
			st.m_ActionKey = factionkey;
			m_RoomActionKey.Add( st );
			
			SaveBackUpFile();
		}

		//クリアして書き込む予約
		//日付が変わった場合に通る
		private void ClearReserveSave()
		{
			m_ReserveTable.Clear();
			m_RoomActionKey.Clear();
		}
		//インデックスとサブインデックス
		public int GetReserveIndex()
		{
			return	m_ReserveIndexCount;
		}
		
		public int GetReserveSubIndex()
		{
			return	m_ReserveSubIndexCount;
		}
		
		public void SetReserveIndex( int findex , int fsubindex )
		{
			m_ReserveIndexCount	  = findex;
			m_ReserveSubIndexCount = fsubindex;
		}

	}
}
