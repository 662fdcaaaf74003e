/*
 * Manages one cached bundle file under Application.temporaryCachePath, plus a version record for
 * it in PreviewLabs.PlayerPrefs keyed by the bundle name. A cached file counts as present only
 * when the record's version matches the expected one and the file exists. Reads and writes go
 * through the JobQueue, and a static list of names in use makes loaders and savers of the same
 * file wait for each other. The static CleanCache deletes one file, or the whole cache directory,
 * together with the matching records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galvitia
{
	namespace AssetBundles
	{
		/// <summary>
		/// ファイルバージョン管理
		/// </summary>
		public class AssetbundleCache
		{
			private static readonly string SavePath = System.IO.Path.Combine( Application.temporaryCachePath, "a.b" );
			/// <summary>
			/// Names of files whose job is currently reading or writing. Access is locked because
			/// the job delegates also remove entries.
			/// </summary>
			private static List<string> m_accessLists = new List<string>();
			
			private const string PREFS_VERSION_KEY = "AssetbundleVersion_";

			private string m_fileName;
			private string m_version;

			private byte[] m_bytes;

			private bool m_isEncrypted;

			public AssetbundleCache( string fileName, string version ){
				m_fileName = fileName;
				m_version = version;
			}
			
			public byte[] bytes{
				get{ return m_bytes; }
			}

			public bool isEncrypted{
				get{
					return m_isEncrypted;
				}
			}

			public string version{
				set{
					m_version = value;
				}
			}

			~AssetbundleCache(){
				m_bytes = null;
			}	
			
			/// <summary>
			/// An empty name clears the whole cache directory recursively. Returns false, after
			/// logging a warning, if any file or directory operation throws, for example when the
			/// cache directory does not exist yet.
			/// </summary>
			public static bool CleanCache( string fileName = "" ){
				try{
					if( !String.IsNullOrEmpty( fileName ) ){
						DeleteVersion(fileName);
						string savePath = System.IO.Path.Combine( SavePath, fileName );
						System.IO.FileInfo file = new System.IO.FileInfo( savePath );
						file.Delete();
					}else{
						System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo( SavePath );
						CleanCacheProc( dirInfo );
					}
				}catch( Exception ex ){
					Debug.LogWarning("AssetbundleCache.CleanCache Exception : " + ex.ToString() );
					return false;
				}
				return true;
			}

			/// <summary>
			/// path is the location relative to SavePath, so the version key removed for a nested
			/// file matches a name that includes its subdirectory.
			/// </summary>
			private static void CleanCacheProc( System.IO.DirectoryInfo dirInfo, string path = "" ){
				// FILE
				foreach( System.IO.FileInfo file in dirInfo.GetFiles() ){
					string key = System.IO.Path.Combine( path, file.Name );
					DeleteVersion(key);
					file.Delete();
				}
				foreach( System.IO.DirectoryInfo dir in dirInfo.GetDirectories() ){
					CleanCacheProc( dir, System.IO.Path.Combine( path, dir.Name ) );
				}
			}

			/// <summary>
			/// Also loads m_isEncrypted from the record as a side effect; callers read isEncrypted
			/// after this call.
			/// </summary>
			public bool ExistAssetbundle(){
				string oldVersion;
				GetVersion( out oldVersion, out m_isEncrypted );
				if( oldVersion != m_version) return false;

				string savePath = GetFilePath();
				if( !System.IO.File.Exists( savePath ) ){
					return false;
				}

				return true;
			}

			public IEnumerator LoadAssetbundle(){
				m_bytes = null;
				if( !ExistAssetbundle() ) yield break;
				
				string saveFile = GetFilePath();
				if( System.IO.File.Exists( saveFile ) ){
					// 同時アクセス禁止
					while( IsAccessing( m_fileName ) ) yield return null;

					// Waits while another load or save of the same name runs, then claims the
					// name. The job releases the name in finally, even if reading throws.
					lock( m_accessLists ){ m_accessLists.Add( m_fileName ); }
					Job job = new Job();
					job.SetFunction( 
						delegate(System.Object obj)
						{
							try{
								using( System.IO.FileStream fs = new System.IO.FileStream( saveFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite )){
									m_bytes = new byte[fs.Length];
									fs.Read( m_bytes, 0, m_bytes.Length );
								}
							}finally{
								lock( m_accessLists ){ m_accessLists.Remove( m_fileName ); }
							}
						}
					, null);
					JobQueue.Enqueue(job);
					while( !job.IsDone() ) yield return null;

				}else{
					// The record said the file was present but the file is gone, so the stale
					// record is dropped.
					DeleteVersion( m_fileName );
				}
			}

			public IEnumerator SaveAssetbundle( byte[] bytes ){
				string saveFile = GetFilePath();
				string path = System.IO.Path.GetDirectoryName(saveFile);
				if( !System.IO.Directory.Exists( path ) ){
					System.IO.Directory.CreateDirectory( path );
				}
				
				// 同時アクセス禁止
				while( IsAccessing( m_fileName ) ) yield return null;
				
				lock( m_accessLists ){ m_accessLists.Add( m_fileName ); }
				Job job = new Job();
				job.SetFunction( 
					delegate(System.Object obj)
					{
						try{
							using( System.IO.FileStream fs = new System.IO.FileStream( saveFile, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write )){
								fs.Write( bytes, 0, bytes.Length );
							}
						}finally{
							lock( m_accessLists ){ m_accessLists.Remove( m_fileName ); }
						}
					}
				, null);
				JobQueue.Enqueue(job);
				while( !job.IsDone() ) yield return null;

			}

			private static bool IsAccessing( string fileName ){
				lock( m_accessLists ){
					return m_accessLists.Contains( fileName );
				}
			}

			public string GetFilePath(){
				string path = System.IO.Path.Combine(SavePath, m_fileName);
				return path;
			}

			/// <summary>
			/// Stores "version_flag_systemVersion" and then flushes the prefs; e.g. version abc,
			/// encrypted, system version 2 gives "abc_1_2".
			/// </summary>
			public void SetVersion( bool isEncrypted ){
				m_isEncrypted = isEncrypted;

				string key = PREFS_VERSION_KEY + m_fileName;
				string encryptStr = m_isEncrypted ? "1" : "0";
				string cacheVersion = Utility.AssetBundleSystemVersion.ToString();
				string setVersion = String.Format( "{0}_{1}_{2}", m_version, encryptStr, cacheVersion );
				PreviewLabs.PlayerPrefs.SetString( key, setVersion );
				SaveVersion();
			}

			private void GetVersion( out string oldVersion, out bool isEncrypted ){
				string key = PREFS_VERSION_KEY + m_fileName;
				oldVersion = String.Empty;
				isEncrypted = false;

				if( PreviewLabs.PlayerPrefs.HasKey( key ) ){
					string v = PreviewLabs.PlayerPrefs.GetString( key );
					string[] strArray = v.Split('_');
					// A record must split into exactly three parts and carry the current
					// AssetBundleSystemVersion. Anything else, including a version that itself
					// contains an underscore, leaves oldVersion empty, so ExistAssetbundle finds
					// no matching cached copy.
					if( strArray.Length == 3 ){
						
						// ファイル不整合チェック
						bool isVerError = (strArray[2] == Utility.AssetBundleSystemVersion.ToString() ) ? false : true;
						if( !isVerError ){
							oldVersion = strArray[0];
							isEncrypted = strArray[1] == "1" ? true : false;
						}
					}
				}
			}

			private static void DeleteVersion( string fileName ){
				string key = PREFS_VERSION_KEY + fileName;
				if( PreviewLabs.PlayerPrefs.HasKey( key ) ){
					PreviewLabs.PlayerPrefs.DeleteKey( key );
				}
			}

			private void SaveVersion(){
				PreviewLabs.PlayerPrefs.Flush();
			}
		}
	}
}
