/*
 * Loads one asset bundle through a coroutine. Update runs either LoadManifest, a direct
 * UnityWebRequest for the manifest bundle, or LoadFile, which first tries the local cache and
 * otherwise downloads the file to the cache path, checks its MD5 against the manifest version,
 * records it and loads it. Encrypted files are read into memory and decrypted on the JobQueue
 * before LoadFromMemoryAsync. Static counters shared by all instances cap concurrent cache loads
 * and downloads; each instance holds at most one slot of each, tracked by flags and released by
 * DecrementLoadCount. Callers poll isDone, isError and assetBundle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Galvitia
{
	namespace AssetBundles
	{
		public class AssetBundleWWW : IDisposable
		{
		/// <summary>
		/// Shared across instances: how many LoadFile calls currently hold a cache-load or a
		/// download slot.
		/// </summary>
		protected static int m_currentLoadCount = 0;
		protected static int m_currentDownloadCount = 0;

		protected UnityWebRequest m_www;
		protected string m_url;
		protected bool m_isManifest;
		protected string m_assetBundleName;
		protected bool m_isDownloadOnly;

		protected AssetBundle m_assetBundle;

		protected bool m_isDone;
		protected string m_error;

		protected string m_md5;

		protected float m_oldProgress;
		protected float m_timeElapsed;

		protected static float m_timeOut = 10.0f;

		protected bool m_isCurrentLoad;
		protected bool m_isCurrentDownload;

		public AssetBundleWWW(string url, bool isManifest, string assetBundleName = "")
		{
			Clear();

			// The request URL is the given base with the bundle name appended; e.g. base "root/"
			// and name "x" give "root/x".
			url += assetBundleName;
			m_url = url;
			m_isManifest = isManifest;
			m_assetBundleName = assetBundleName;

			m_oldProgress = 0.0f;
			m_timeElapsed = 0.0f;
		}

		public static float timeOutSec
		{
			get
			{
				return m_timeOut;
			}
			set
			{
				m_timeOut = value;
			}
		}

		public string url
		{
			get
			{
				return m_url;
			}
		}

		public bool isManifest
		{
			get
			{
				return m_isManifest;
			}
		}

		public string assetBundleName
		{
			get
			{
				return m_assetBundleName;
			}
		}

		public bool isDownloadOnly
		{
			get
			{
				return m_isDownloadOnly;
			}
			set
			{
				m_isDownloadOnly = value;
			}
		}

		public float progress
		{
			get
			{
				return m_www != null ? m_www.downloadProgress : 0.0f;
			}
		}

		public bool isDone
		{
			get
			{
				return m_isDone;
			}
		}

		public bool isError
		{
			get
			{
				return !String.IsNullOrEmpty( m_error );
			}
		}

		public string error
		{
			get
			{
				return m_error;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				return m_assetBundle;
			}
		}

		~AssetBundleWWW()
		{
			DecrementLoadCount();
			Dispose();
		}

		/// <summary>
		/// Unloads the bundle only when an error was recorded; a successful bundle stays loaded for
		/// whoever holds assetBundle. Does nothing until a request has been created.
		/// </summary>
		public void Dispose()
		{
			if( m_www != null ){
				if( isError && m_assetBundle){
					m_assetBundle.Unload( false );
				}
				m_www.Dispose();
				m_www = null;
			}
		}

		protected void Clear(){
			m_www = null;
			m_url = null;
			m_assetBundleName = null;
			m_isDownloadOnly = false;
			m_assetBundle = null;
			m_isDone = false;
			m_error = null;
			m_md5 = null;
			m_isCurrentLoad = false;
			m_isCurrentDownload = false;
		}

		/// <summary>
		/// Returns true only when progress has not changed for longer than timeOutSec of
		/// accumulated frame time; any progress change returns false and resets the elapsed
		/// time.
		/// </summary>
		public bool TimeoutCheckUpdate()
		{
			// Before a request exists (still waiting for a slot or reading the cache) there is
			// nothing to time out. Time.deltaTime is added once per call, so this must be called
			// once per frame to measure seconds.
			if( m_www != null )
			{
				if( m_www.isDone == true ) return false;
				if (m_www.isError == true) return false;

				if (m_www.downloadProgress != m_oldProgress) {
					m_oldProgress = m_www.downloadProgress;
					m_timeElapsed = 0.0f;
					return false;
				}

				m_timeElapsed += Time.deltaTime;
				if (m_timeElapsed > m_timeOut) 
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator Update()
		{
			if( m_isManifest ) yield return LoadManifest();
			else yield return LoadFile();
		}

		protected IEnumerator LoadFile(){
			AssetbundleCache cache = new AssetbundleCache( m_assetBundleName, AssetBundleManager.GetBundleVersion( m_assetBundleName ) );

			// ロード待ち
			while( !AssetBundleManager.isReady || m_currentLoadCount >= ProjDepend.ASSETBUNDLE_MAX_LOADING_COUNT || GalvitiaResourceManager.isError ){
				yield return null;
			}
			// The slot is counted only after the wait ends, and m_isCurrentLoad marks that this
			// instance holds it so DecrementLoadCount releases it exactly once.
			m_currentLoadCount++;
			m_isCurrentLoad = true;

			cache.version = AssetBundleManager.GetBundleVersion( m_assetBundleName );
			// ExistAssetbundle also reads whether the cached file was stored encrypted, which the
			// branch below depends on.
			if( cache.ExistAssetbundle() ){
				if( m_isDownloadOnly ){
					// ダウンロードのみ終了
					m_isDone = true;
					DecrementLoadCount();
					yield break;
				}

				if( !cache.isEncrypted ){
					yield return LoadFromFileAsync(cache.GetFilePath());
				}else{
					yield return cache.LoadAssetbundle();
					if( cache.bytes != null ){
						yield return Decrypted( cache.bytes );
					}
				}

				if( m_assetBundle != null ){
					// Load成功
					m_isDone = true;
					DecrementLoadCount();
					yield break;
				}
			}
			// Reached when there is no valid cached copy or it failed to load. The stale file and
			// its version record are removed, and the load slot is given up before waiting for a
			// download slot.
			AssetbundleCache.CleanCache( m_assetBundleName );
			DecrementLoadCount();
			

			// ダウンロード待ち
			while( !AssetBundleManager.isReady || m_currentDownloadCount >= ProjDepend.ASSETBUNDLE_MAX_DOWNLOADING_COUNT || GalvitiaResourceManager.isError ){
				yield return null;
			}
			m_currentDownloadCount++;
			m_isCurrentDownload = true;

			// Appends the current local time, to the second, as a query parameter so each request
			// URL differs from earlier ones.
			string url = m_url + "?t=" + System.DateTime.Now.ToString ("yyyyMMddHHmmss");
			m_www = UnityWebRequest.Get(url);
			m_www.downloadHandler = new FileDownloadHandler( cache.GetFilePath() );

			if (m_www == null) {
				SetError("m_www is null.");
				yield break;
			}

			yield return m_www.Send();
			if( m_www == null ){
				SetError("m_www is null.");
				yield break;
			}

			if (m_www.isError) {
				SetError("UnityWebRequest error : " + m_www.error);
				yield break;
			}

			long status = m_www.responseCode;
			if (status != 200) {
				SetError("UnityWebRequest status : " + status.ToString());
				yield break;
			}

			// ダウンロード終了
			if (m_www.isDone) {
				bool isAssetbundle = false;
				FileDownloadHandler handler = (FileDownloadHandler)m_www.downloadHandler;
				isAssetbundle = !handler.isEncrypted;
	
				yield return GetMD5( cache.GetFilePath() );

				bool isUpdate = false;
				// The manifest's version for this bundle must equal the file's MD5. On a mismatch
				// the manifest is refreshed once, followed by a 0.5 second wait, and compared
				// again; a second mismatch ends with an error.
				while( true ){
					string version = AssetBundleManager.GetBundleVersion( m_assetBundleName );
					cache.version = version;
					if( !String.IsNullOrEmpty( m_md5 ) && m_md5 == version ){
						// OK
						break;
					}

					if( isUpdate ) {
						SetError( "Files of different versions." + m_md5 + " <>" + version );
						yield break;
					}
					
					yield return AssetBundleManager.Instance.UpdateManifest();
					yield return new WaitForSeconds( 0.5f );
					isUpdate = true;
				}

				// save
				cache.SetVersion( !isAssetbundle );

				if( m_isDownloadOnly == false ) {		
					// Load
					if( isAssetbundle ){
						yield return LoadFromFileAsync(cache.GetFilePath());
					}else{
						yield return cache.LoadAssetbundle();
						if( cache.bytes != null ){
							yield return Decrypted( cache.bytes );
						}
					}

					if (assetBundle == null) {
						AssetbundleCache.CleanCache( m_assetBundleName );
						SetError( String.Format("{0} is not a valid asset bundle.", m_assetBundleName) );
						yield break;
					}
				}
			}

			m_isDone = true;
			DecrementLoadCount();
		}

		/// <summary>
		/// Takes no load or download slot and does not use the cache, so its DecrementLoadCount
		/// call changes nothing.
		/// </summary>
		protected IEnumerator LoadManifest(){
			string url = m_url + "?t=" + System.DateTime.Now.ToString ("yyyyMMddHHmmss");
			m_www = UnityWebRequest.GetAssetBundle(url);	

			if (m_www == null) {
				SetError("m_www is null.");
				yield break;
			}

			yield return m_www.Send();
			if( m_www == null ){
				SetError("m_www is null.");
				yield break;
			}

			if (m_www.isError) {
				SetError("UnityWebRequest error : " + m_www.error);
				yield break;
			}

			long status = m_www.responseCode;
			if (status != 200) {
				SetError("UnityWebRequest status : " + status.ToString());
				yield break;
			}

			// ダウンロード終了
			if (m_www.isDone) {
				m_assetBundle = ((DownloadHandlerAssetBundle)m_www.downloadHandler).assetBundle;
				m_isDone = true;

				DecrementLoadCount();
			}
		}

		/// <summary>
		/// Also marks the loader done, so pollers waiting on isDone stop on failure as well and
		/// must check isError.
		/// </summary>
		protected void SetError( string error ){
			m_error = error;
			m_isDone = true;

			DecrementLoadCount();
		}

		/// <summary>
		/// Each flag is cleared right after its counter is decremented, so repeated calls
		/// (SetError, success paths, the finalizer) release a slot only once.
		/// </summary>
		protected void DecrementLoadCount(){
			if( m_isCurrentLoad ){
				m_currentLoadCount--;
				m_isCurrentLoad = false;
			}
			if( m_isCurrentDownload ){
				m_currentDownloadCount--;
				m_isCurrentDownload = false;
			}
		}

		protected IEnumerator LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest req =null;
			req = AssetBundle.LoadFromFileAsync(path);
			yield return req;
			m_assetBundle = req.assetBundle;
		}

		/// <summary>
		/// Loads nothing when the bytes are empty or lack the header, leaving assetBundle null,
		/// which callers treat as a failed load.
		/// </summary>
		protected IEnumerator LoadFromMemoryAsync(byte[] bytes)
		{
			if( bytes != null && bytes.Length > 0 && Utility.IsAssetbundle(bytes) ){
				AssetBundleCreateRequest req =null;
				req = AssetBundle.LoadFromMemoryAsync(bytes);
				yield return req;
				m_assetBundle = req.assetBundle;
			}
		}

		protected IEnumerator GetMD5( string path )
		{
			Job job;
			job = new Job();
			job.SetFunction(
				delegate(System.Object obj)
				{
					Utility util = new Utility();
					m_md5 = util.GetMD5(path);
				}
			, null );
			JobQueue.Enqueue(job);
			while( !job.IsDone() ) yield return null;
		}

		/// <summary>
		/// dst is filled by the job delegate through the closure and read only after the job
		/// reports done; if the job records an error, nothing is loaded.
		/// </summary>
		protected IEnumerator Decrypted( byte[] src ){
			byte[] dst = null;
			Job job = new Job();
			job.SetFunction(
				delegate(System.Object obj){
					byte[] bytes = (byte[])obj;
					AssetBundleCryptUtility decrypt = new AssetBundleCryptUtility();
					decrypt.DecryptAsset( bytes, out dst );
			}, src);
			JobQueue.Enqueue(job);
			while( !job.IsDone() ) yield return null;
			
			if( !job.IsError() ){				
				yield return LoadFromMemoryAsync( dst );
			}
		}
	}

	/// <summary>
	/// Download handler that streams the response into a file and keeps its first seven bytes, so
	/// CompleteContent can tell whether the file is a plain asset bundle.
	/// </summary>
	internal class FileDownloadHandler : DownloadHandlerScript
	{
		private System.IO.FileStream m_fs;
		private int m_offset;
		private int m_length;

		private byte[] m_headers;
		private int m_headerLength;

		private bool m_isEncrypted;

		public FileDownloadHandler(string path)
		{
			string dir = System.IO.Path.GetDirectoryName( path );
			if( !System.IO.Directory.Exists( dir ) ){
				System.IO.Directory.CreateDirectory( dir );
			}
			if( System.IO.File.Exists( path ) ){
				System.IO.File.Delete( path );
			}
			m_fs = new System.IO.FileStream( path, System.IO.FileMode.Create, System.IO.FileAccess.Write );

			// ヘッダチェック
			m_headers = new byte[7];
		}

		public bool isEncrypted{
			get{ return m_isEncrypted; }
		}

		protected override bool ReceiveData(byte[] data, int dataLength)
		{
            // サイズごとの書き込み
			if( m_fs != null ){
				m_fs.Write( data, 0, dataLength );
			}
			m_offset += dataLength;

			// Header bytes are collected across chunks until seven are stored; e.g. a first chunk
			// of 3 bytes fills indices 0 to 2 and the next chunk supplies the rest.
			if( m_headers != null && m_headerLength < m_headers.Length ){
				for( int i = 0; i < data.Length; i++ ){
					m_headers[m_headerLength] = data[i];
					++m_headerLength;
					if( m_headerLength >= m_headers.Length ){
						break;
					}
				}
			}
			return true;
		}

		protected override void CompleteContent()
		{
			if( m_fs != null ){
				m_fs.Flush( );
				m_fs.Close( );
				m_fs = null;
			}

			// ヘッダチェック
			if( m_headers != null ){
				m_isEncrypted = !Utility.IsAssetbundle( m_headers );
			}
		}

		protected override void ReceiveContentLength(int contentLength){
			m_length = contentLength;
		}

		/// <summary>
		/// Fraction of the announced length received so far; e.g. 512 of 2048 bytes gives 0.25.
		/// Returns 0 until a content length is known.
		/// </summary>
		protected override float GetProgress(){
			if( m_length == 0 ) return 0.0f;
			float f = ((float)m_offset) / ((float)m_length);
			return f;
		}
}
}
}
