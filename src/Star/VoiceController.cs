/*
 * Queues and plays voice cues, loading cue sheets on demand through a SoundManager and tracking
 * each playback under an integer ID that callers use to check or stop it. A Request plays at once
 * when its sheet is loaded; otherwise it waits in m_RequestDict, keyed by sheet, so only the
 * latest request per sheet is kept. Update, called each frame, drops finished handles, unloads the
 * oldest sheets beyond four, and plays waiting requests whose sheet has loaded. Until Setup
 * supplies the SoundManager, calls return early or return -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public class VoiceController
	{
		// NOTE : キャラごとにCueSheetを持っているためキャラごとに最大Acquireする数を制御する.
		private const int CONTROLL_ACQUIRE_NUM = 4;
		private const int REQUEST_CAPACITY = 32;
		//---------------------------------------
		//プライベート変数.
		private class RequestParam
		{
			/// <summary>リクエストを一意と出きる値.この値で再生の停止が出来る.</summary>
			public int m_UniqueID;
			/// <summary>固有キャラ名のタイプ.</summary>
			public eCharaNamedType m_NamedType = eCharaNamedType.None;
			/// <summary>固有キャラ名のcueslotid.</summary>
			public eSoundVoiceListDB m_NamedVoiceCueID;
			/// <summary>キューシート.</summary>
			public string m_CueSheet;
			/// <summary>キュー名.</summary>
			public string m_CueName;
		}

		private SoundManager m_SoundManager;
		/// <summary>
		/// The counter is incremented before use, so IDs start at 1 and never equal the -1 failure
		/// value.
		/// </summary>
		private int m_UniqueIDGenerator;
		//-------------------------
		/// <summary>リクエスト箱</summary>
		private Dictionary<string, RequestParam> m_RequestDict = new Dictionary<string, RequestParam>(REQUEST_CAPACITY);
		// 登録したサウンドハンドラリスト
		private Dictionary<int,SoundHandler> m_SoundHndls = new Dictionary<int, SoundHandler>(REQUEST_CAPACITY);
		/// <summary>
		/// Cue sheets in the order their waiting requests were played, oldest first. Update unloads
		/// from the front while more than CONTROLL_ACQUIRE_NUM are listed, and a sheet can appear
		/// more than once.
		/// </summary>
		private List<string> m_Paths = new List<string>();
		//-------------------------
		// 作業用変数.
		private List<string> m_RemoveKeys = new List<string>(REQUEST_CAPACITY);
		/// <summary>
		/// Keys are collected during iteration and removed afterwards, because a Dictionary cannot
		/// be changed inside its own foreach.
		/// </summary>
		List<int> m_RemoveKeys_SoundHndl = new List<int>(REQUEST_CAPACITY);
		//-------------------------
		// 保存に使う変数.
		private int m_LatestUniqueID = -1;

		public VoiceController()
		{
		}

		private int GetNewUniqueID()
		{
			return ++m_UniqueIDGenerator;
		}

		public void Setup(SoundManager soundManager)
		{
			m_SoundManager = soundManager;
		}

		/// <summary>解放処理.</summary>
		public void Release()
		{
			if(m_SoundManager == null)
			{
				return;
			}

			// Every tracked handle is released before the dictionary is cleared, then the listed
			// sheets are unloaded; waiting requests are dropped without playing.
			foreach(var key in m_SoundHndls.Keys)
			{
				m_SoundManager.RemoveHndl( m_SoundHndls[ key ], true );
			}
			m_SoundHndls.Clear();

			for( int i = 0 ; i < m_Paths.Count ; i++ )
			{
				m_SoundManager.UnloadVoiceCueSheet( m_Paths[i] );
			}
			m_Paths.Clear();
			m_RequestDict.Clear();
		}

		/// <summary>更新.</summary>
		public void Update()
		{
			if(m_SoundManager == null )
			{
				return;
			}
			// 終了した再生中サウンドハンドラを削除してハンドラを戻す.
			m_RemoveKeys_SoundHndl.Clear();
			foreach( var key in m_SoundHndls.Keys )
			{
				// A handle counts as finished once it is neither preparing nor playing.
				if( m_SoundHndls[ key ].IsPrepare() == false &&
					m_SoundHndls[ key ].IsPlaying() == false )
				{
					m_SoundManager.RemoveHndl( m_SoundHndls[ key ], true );
					m_RemoveKeys_SoundHndl.Add( key );
				}
			}
			for( int i = 0 ; i < m_RemoveKeys_SoundHndl.Count ; i++ )
			{
				m_SoundHndls.Remove( m_RemoveKeys_SoundHndl[ i ] );
			}

			//再生優先度の低いキューシートの開放.
			while( m_Paths.Count > CONTROLL_ACQUIRE_NUM )
			{
				// Eviction starts from the oldest entry. Example: with five entries and the first
				// one loaded, that one is unloaded and removed, leaving four, and the loop ends. A
				// sheet that is still loading stops eviction for this frame, so no sheet is
				// unloaded mid-load.
				string path = m_Paths[0];
				SoundDefine.eLoadStatus LoadStatus = m_SoundManager.GetCueSheetLoadStatus( path );
				// The sheet is already unloaded, so only the list entry is dropped.
				if( LoadStatus == SoundDefine.eLoadStatus.None )
				{
					m_Paths.RemoveAt(0);
				}
				else if( LoadStatus == SoundDefine.eLoadStatus.Loading )
				{
					break;
				}
				else if( LoadStatus == SoundDefine.eLoadStatus.Loaded )
				{
					m_SoundManager.UnloadVoiceCueSheet( path );
					m_Paths.RemoveAt(0);
				}
				else
				{
					// Any other status also stops eviction until a later frame.
					break;
				}
			}

			// ロードが完了しているものをキューシートから取り出す.
			m_RemoveKeys.Clear();
			foreach ( string path in m_RequestDict.Keys )
			{
				if( m_SoundManager.GetCueSheetLoadStatus( path ) == SoundDefine.eLoadStatus.Loaded )
				{
					SoundHandler soundHndl = new SoundHandler ();
					RequestParam param = m_RequestDict [path];
					bool playBool = false;
					// Named-character requests take precedence; a request with neither a named
					// type nor a cue sheet is removed without playing.
					if( param.m_NamedType != eCharaNamedType.None )
					{
						playBool = m_SoundManager.PlayVOICE( param.m_NamedType, param.m_NamedVoiceCueID, soundHndl );
					}
					else if( string.IsNullOrEmpty( param.m_CueSheet ) == false )
					{
						playBool = m_SoundManager.PlayVOICE( param.m_CueSheet, param.m_CueName, soundHndl );
					}
					m_RemoveKeys.Add( path );
					// The sheet is added whether or not playback succeeded, so it becomes a
					// candidate for later unloading.
					m_Paths.Add( path );

					if( playBool )
					{
						if( !m_SoundHndls.ContainsKey( param.m_UniqueID ) )
						{
							m_SoundHndls.Add( param.m_UniqueID, soundHndl );
						}
					}
				}
			}

			for (int i = 0; i < m_RemoveKeys.Count; i++) 
			{
				m_RequestDict.Remove (m_RemoveKeys [i]);
			}
		}

		/// <summary>ボイスが再生中か.uniqueIDはRequestの戻り値.-1のときは無効値.</summary>
		public bool IsPlaying(int requestUniqueID)
		{
			if(m_SoundManager == null )
			{
				return false;
			}
			
			// Unknown IDs, including -1 and IDs whose handle Update already removed, report false.
			// A request still waiting for its sheet also reports false, because its handle is
			// added only when it plays.
			if( m_SoundHndls.ContainsKey( requestUniqueID ) )
			{
				if( m_SoundHndls[ requestUniqueID ].IsPrepare() )
				{
					return true;
				}
				if( m_SoundHndls[ requestUniqueID ].IsPlaying() )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>ボイスの再生を停止する.</summary>
		public void StopRequest( int requestUniqueID )
		{
			if(m_SoundManager == null )
			{
				return;
			}

			if( m_SoundHndls.ContainsKey( requestUniqueID ) )
			{
				// Stops, releases and forgets the handle. A request still waiting in m_RequestDict
				// is not affected and will play when its sheet loads.
				m_SoundHndls[ requestUniqueID ].Stop();
				m_SoundManager.RemoveHndl( m_SoundHndls[ requestUniqueID ], true );
				m_SoundHndls.Remove( requestUniqueID );
			}
		}

		/// <summary>リクエストを行う.再生をするための必用な準備をする.（READY）</summary>
		public int Request( eCharaNamedType namedType, eSoundVoiceListDB cueID, bool isSaveLatestUniqueID = false )
		{
			if(m_SoundManager == null)
			{
				return -1;
			}

			// 前回再生したボイスを中止する処理を行う.
			StopRequestLatestUniqueID( isSaveLatestUniqueID );


			// The sheet comes from the named type, and the status switch below decides whether to
			// play now, start a load, or wait.
			string cueSheetPath = m_SoundManager.GetVoiceCueSheet(namedType);
			RequestParam reqParam = new RequestParam();
			reqParam.m_NamedType = namedType;
			reqParam.m_NamedVoiceCueID = cueID;
			reqParam.m_UniqueID = GetNewUniqueID();
			switch ( m_SoundManager.GetCueSheetLoadStatus( cueSheetPath ) )
			{
				case SoundDefine.eLoadStatus.None:
					{
						// If the load cannot start, the request is not stored, yet its ID is still
						// returned and will never play.
						bool result = m_SoundManager.LoadVoiceCueSheet(namedType);
						if( result )
						{
							// AddOrReplace overwrites any earlier waiting request for the same
							// sheet, so that earlier ID never gets a handle.
							Dictionary_Ext.AddOrReplace( m_RequestDict, cueSheetPath, reqParam );
						}
					}
					break;
				case SoundDefine.eLoadStatus.Loading:
					Dictionary_Ext.AddOrReplace( m_RequestDict, cueSheetPath, reqParam );
					break;
				case SoundDefine.eLoadStatus.Loaded:
					{
						SoundHandler soundHndl = new SoundHandler();
						// The handle is registered even if PlayVOICE fails, and Update removes it
						// once it is neither preparing nor playing.
						m_SoundManager.PlayVOICE( reqParam.m_NamedType, reqParam.m_NamedVoiceCueID, soundHndl );

						if( !m_SoundHndls.ContainsKey( reqParam.m_UniqueID ) )
						{
							m_SoundHndls.Add( reqParam.m_UniqueID, soundHndl );
						}
					}
					break;
			}
			
			int returnUniqueID = reqParam.m_UniqueID;

			//最後に行ったリクエストを登録しておく.
			SaveLatestUniqueID( isSaveLatestUniqueID, returnUniqueID );

			return returnUniqueID;
		}

		public int Request( eCharaNamedType namedType, string cueName, bool isSaveLatestUniqueID = false )
		{
			// 指定した固有キャラ名のキュー名からCueIDを探して登録する.
			SoundVoiceListDB_Param[] param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SoundVoiceListDB.m_Params;
			// A linear search for the first voice-list entry with this cue name; its ID selects
			// the cue, and -1 is returned when none matches.
			for( int i = 0 ; i < param.Length ; i++ )
			{
				if( param[ i ].m_CueName == cueName )
				{
					return Request( namedType, (eSoundVoiceListDB)param[ i ].m_ID, isSaveLatestUniqueID );
				}
			}

			return -1;
		}

		/// <summary>指定したキューシートからキューを再生する.（キャラ外のキューシート.）</summary>
		public int Request( eSoundCueSheetDB cueSheetID, string cueName, bool isSaveLatestUniqueID = false )
		{
			if(m_SoundManager == null )
			{
				return -1;
			}
			SoundCueSheetDB cueSheetDB = this.m_SoundManager.GetSoundCueSheetDB();
			if(cueSheetDB == null)
			{
				return -1;
			}

			// Resolves the sheet name from the database and lets the string overload load it
			// without explicit acb or awb files.
			return Request(SoundCueSheetDB_Ext.GetParam( cueSheetDB, cueSheetID ).m_CueSheet, cueName, null, null, isSaveLatestUniqueID );
		}


		/// <summary>リクエストを行う.再生をするための必用な準備をする.（READY）.指定したキューシートからキューを再生する.(ACBを自前で指定していしたい時用。)</summary>
		public int Request( string cueSheet, string cueName, string acbFile = null, string awbFile = null,bool isSaveLatestUniqueID = false )
		{
			if(m_SoundManager == null )
			{
				return -1;
			}
			// Empty sheet or cue names are rejected before any earlier saved request is stopped.
			if( string.IsNullOrEmpty(cueSheet) )
			{
				return -1;
			}
			if( string.IsNullOrEmpty(cueName) )
			{
				return -1;
			}

			// 前回再生したボイスを中止する処理を行う.
			StopRequestLatestUniqueID( isSaveLatestUniqueID );

			RequestParam reqParam = new RequestParam();
			reqParam.m_CueSheet = cueSheet;
			reqParam.m_CueName = cueName;
			reqParam.m_UniqueID = GetNewUniqueID();
			SoundDefine.eLoadStatus loadStatus = m_SoundManager.GetCueSheetLoadStatus( cueSheet );
			Debug.Log("loadStatus:"+loadStatus);
			switch ( loadStatus )
			{
				case SoundDefine.eLoadStatus.None:
				{
					bool result = m_SoundManager.LoadCueSheet(cueSheet, acbFile, awbFile );
					if( result == false )
					{
						// If the load cannot start, this returns -1 without registering anything.
						return -1;
					}
					Dictionary_Ext.AddOrReplace( m_RequestDict, cueSheet, reqParam );
				}
				break;
				case SoundDefine.eLoadStatus.Loading:
				{
					Dictionary_Ext.AddOrReplace( m_RequestDict, cueSheet, reqParam );
				}
				break;
				case SoundDefine.eLoadStatus.Loaded:
				{
					SoundHandler soundHndl = new SoundHandler();
					m_SoundManager.PlayVOICE( reqParam.m_CueSheet, reqParam.m_CueName, soundHndl );

					if( !m_SoundHndls.ContainsKey( reqParam.m_UniqueID ) )
					{
						m_SoundHndls.Add( reqParam.m_UniqueID, soundHndl );
					}
				}
				break;
			}

			int returnUniqueID = reqParam.m_UniqueID;

			//最後に行ったリクエストを登録しておく.
			SaveLatestUniqueID( isSaveLatestUniqueID, returnUniqueID );

			return returnUniqueID;
		}

		/// <summary>フレーバーテキストのリクエスト</summary>
		public int RequestFlavorText( int charaID, bool isSaveLatestUniqueID = false )
		{
			if(m_SoundManager == null )
			{
				return -1;
			} 
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// Looks up the character, then its skill, whose unique-skill voice sheet is used.
			CharacterListDB_Param charaParam = CharacterListDB_Ext.GetParam( dbMng.CharaListDB, charaID );
			SkillListDB_Param skillParam = SkillListDB_Ext.GetParam( dbMng.SkillListDB_PL, charaParam.m_CharaSkillID  );


			string cueSheet = skillParam.m_UniqueSkillVoiceCueSheet;
			// Example: a sheet named X gives X.acb and X.awb. An empty sheet name gives nulls, and
			// the Request below then returns -1.
			string acbFile = string.IsNullOrEmpty( cueSheet ) ? null : cueSheet+".acb";
			string awbFile = string.IsNullOrEmpty( cueSheet ) ? null : cueSheet+".awb";
			return Request( cueSheet , "voice_flavor" , acbFile , awbFile , isSaveLatestUniqueID );
		}

		// 汎用的な会話リクエスト

		/// <summary>汎用的な会話リクエスト.</summary>
		public int Request( eSoundVoiceControllListDB id , bool isSaveLatestUniqueID = false )
		{
			int out_requestCueSheetIndex;
			int out_requestNamedIndex;
			// The chosen indices are discarded.
			return Request( id, out out_requestCueSheetIndex, out out_requestNamedIndex, -1, -1, isSaveLatestUniqueID );
		}

		/// <summary>汎用的な会話リクエスト.</summary>
		/// <param name="out_requestCueSheetIndex">リクエストしたCueListのインデックス. 無かったら-1になる.</param>
		/// <param name="out_requestNamedIndex">リクエストした固有ボイスのインデックス.無かったら-1になる.</param>
		/// <param name="forceRequestCueSheetIndex">強制的にリクエストしたいCueListのインデックス.</param>
		/// <param name="forceRequestNamedIndex">強制的にリクエストしたい固有ボイスのインデックス.</param>
		public int Request( eSoundVoiceControllListDB id, out int out_requestCueSheetIndex, out int out_requestNamedIndex, int forceRequestCueSheetIndex = -1, int forceRequestNamedIndex = -1, bool isSaveLatestUniqueID = false )
		{
			// 前回再生したボイスを中止する処理を行う.
			StopRequestLatestUniqueID( isSaveLatestUniqueID );
			
			// Both outputs start at -1, so every return path leaves them set.
			out_requestCueSheetIndex = -1;
			out_requestNamedIndex = -1;

			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			SoundVoiceControllListDB_Param param = SoundVoiceControllListDB_Ext.GetParam( dbMng.SoundVoiceControllListDB, id );


			// Server time, not device time, picks the row.
			int hour = GetHour();
			int dataIndex = 0;
			// Picks the first row whose range contains the hour, with HourMax exclusive. If none
			// matches, dataIndex stays 0 and the first row is used. Example: with rows for hours
			// 0-12 and 12-23, hour 23 falls back to row 0.
			for( int i = 0 ; i < param.m_Datas.Length ; i++ )
			{
				if( hour >= param.m_Datas[i].m_HourMin && 
					hour < param.m_Datas[i].m_HourMax 
				)
				{
					dataIndex = i;
					break;
				}
			}

			// インデックスが超えた場合.
			if( dataIndex >= param.m_Datas.Length )
			{
				// Reached only when m_Datas is empty, because dataIndex is otherwise a valid
				// index.
				return -1;
			}


			//-----------------------------------
			// リクエスト.

			// CueList抽選.
			int requestCueSheetIndex = -1;
			// A forced index is used as given even when the row has no cue sheets, so it must be
			// in range for both m_CueSheetNames and m_CueNames.
			if( param.m_Datas[dataIndex].m_CueSheetNames.Length > 0 || forceRequestCueSheetIndex != -1 )
			{
				if( forceRequestCueSheetIndex != -1 )
				{
					requestCueSheetIndex = forceRequestCueSheetIndex;
				}
				else
				{
					requestCueSheetIndex = UnityEngine.Random.Range( 0, param.m_Datas[dataIndex].m_CueSheetNames.Length );
				}

				out_requestCueSheetIndex = requestCueSheetIndex;
				out_requestNamedIndex = -1;
			}

			string cueSheet = null;
			string cueName = null;
			if( requestCueSheetIndex >= 0 )
			{
				cueSheet = param.m_Datas[dataIndex].m_CueSheetNames[requestCueSheetIndex];
				cueName = param.m_Datas[dataIndex].m_CueNames[requestCueSheetIndex];
			}


			// 固有キャラ名ボイス抽選.
			if( !string.IsNullOrEmpty( param.m_Datas[dataIndex].m_NamedCueName ) || forceRequestNamedIndex != -1 )
			{
				// Range's upper bound is exclusive, so rand is 0, 1 or 2.
				int rand = UnityEngine.Random.Range(0, 3 );
				// && binds tighter than ||, so a named voice is chosen with a two-in-three chance
				// when no cue-sheet index is forced, and always when a named index is forced.
				if( rand != 0 && forceRequestCueSheetIndex == -1 || forceRequestNamedIndex != -1)
				{
					int namedIndex = 0;
					if( forceRequestNamedIndex != -1 )
					{
						namedIndex = forceRequestNamedIndex;
					}
					else
					{
						// Any entry of the named list can be drawn with equal chance.
						namedIndex = UnityEngine.Random.Range( 0, dbMng.NamedListDB.m_Params.Length );
					}
					eCharaNamedType namedType = (eCharaNamedType)dbMng.NamedListDB.m_Params[namedIndex].m_NamedType;
					cueSheet = m_SoundManager.GetVoiceCueSheet(namedType);
					cueName = param.m_Datas[dataIndex].m_NamedCueName; 
					out_requestCueSheetIndex = -1;
					out_requestNamedIndex = namedIndex;

					// Passes to the overload that looks up the cue name in the voice list. The
					// saved request was already stopped above, so the nested stop does nothing.
					return this.Request( namedType, cueName, isSaveLatestUniqueID );
				}
			}

			// When no cue-list entry was drawn, cueSheet is still null and this call returns -1.
			return this.Request(cueSheet, cueName, null, null, isSaveLatestUniqueID);
		}

		/// <summary>最後にリクエストしたものを停止する.</summary>
		private void StopRequestLatestUniqueID(bool isSaveLatestUniqueID)
		{
			// -1 marks that no request is saved, and it is reset after stopping so the same ID is
			// not stopped twice.
			if( isSaveLatestUniqueID && m_LatestUniqueID != -1 )
			{
				this.StopRequest(m_LatestUniqueID);
				this.m_LatestUniqueID = -1;
			}
		}

		/// <summary>最後にリクエストしたものを登録しておく.</summary>
		private void SaveLatestUniqueID( bool isSaveLatestUniqueID , int uniqueID  )
		{
			if(isSaveLatestUniqueID)
			{
				// Only requests made with the flag are remembered, so a later flagged request
				// stops only those.
				this.m_LatestUniqueID = uniqueID;
			}
		}

		private int GetHour()
		{
			// The hour of GameSystem's server time, compared against each row's HourMin and
			// HourMax.
			return SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.Hour;
		}
	}
}
