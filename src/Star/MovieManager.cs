/*
 * Runs movie playback from a fixed pool of two MovieObject instances, which move between an
 * inactive list and an active list. Setup must run first to fill the pool. Prepare and Play take
 * an object from the pool, configure it and bind it to a MovieObjectHandler. Play reuses the
 * object from the Prepare call just before it, if there is one. Update, called every frame,
 * advances the objects, stops those whose handler released them and returns unreferenced finished
 * objects to the pool. Initialize separately maps the .usm file names in StreamingAssets to
 * indices.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using CriMana;

namespace Star
{
	// ムービー再生クラス.
	public class MovieManager
	{
		/* ユーザーセーブデータ */
		private LocalSaveData m_LocalSaveData = null;


		/* ムービー再生オブジェクト */
		// 外部公開しない.
		private List<MovieObject>	m_InactiveObjs = new List<MovieObject>(MOVIE_OBJ_POOL_NUM);
		/// <summary>
		/// Holds the objects handed out by ScoopObject until SinkObject moves them back to
		/// m_InactiveObjs, so an object is in exactly one of the two lists.
		/// </summary>
		private List<MovieObject>	m_ActiveObjs = new List<MovieObject>(MOVIE_OBJ_POOL_NUM);

		// ムービーオブジェクトのプール数.
		private const int MOVIE_OBJ_POOL_NUM = 2;

		/// <summary>
		/// Set only by a successful RequestPrepare and cleared by every RequestPlay, so a Play that
		/// follows a Prepare starts that same prepared object instead of taking a second one from
		/// the pool.
		/// </summary>
		private MovieObject	m_JustBeforePrepareMovieObject = null;


		/* ムービーマネージャ */
		private Dictionary<string, int> m_MovieIndices = null;


		/**
		 *	@brief 初期化.
		 */
		public void Initialize()
		{
			// StreamingAssetsフォルダからムービーファイルのインデックス辞書を作成する.
			m_MovieIndices = new Dictionary<string, int> ();
			// Searches only the top level of the folder. Indices follow the order GetFiles
			// returns, and keys are bare file names, which are unique within one folder, so Add
			// does not meet a duplicate key.
			string[] moviePaths = Directory.GetFiles (Application.streamingAssetsPath, "*.usm");
			for (int i = 0; i < moviePaths.Length; i++)
			{
				m_MovieIndices.Add (Path.GetFileName (moviePaths [i]), i);
			}
		}

		/**
		 *	@brief 破棄.
		 */
		public void Destroy()
		{
			// After this, GetDictionarySize and GetMoviePath would dereference null, so they must
			// not be called once the manager is destroyed.
			m_MovieIndices = null;

			m_LocalSaveData = null;

			// 未使用オブジェクトを破棄.
			for (int i = 0; i < m_InactiveObjs.Count; i++)
			{
				if (m_InactiveObjs [i] == null)
				{
					continue;
				}
				// Disposes the object's native player and restores its target's original material.
				m_InactiveObjs [i].Destroy ();

				m_InactiveObjs [i] = null;
			}
			m_InactiveObjs.Clear ();

			// 使用オブジェクトを破棄.
			for (int i = 0; i < m_ActiveObjs.Count; i++)
			{
				if (m_ActiveObjs [i] == null)
				{
					continue;
				}
				m_ActiveObjs [i].Destroy ();

				m_ActiveObjs [i] = null;
			}
			m_ActiveObjs.Clear ();
		}

		/**
		 *	@brief 更新.
		 */
		public void Update()
		{
			// 使用中オブジェクトの更新.
			for (int i = m_ActiveObjs.Count - 1; i >= 0; i--)
			{
				MovieObject ptr = m_ActiveObjs [i];
				ptr.Update ();

				// 再生完了通知があれば参照を外して停止.
				if (ptr.IsRemoved ())
				{
					// IsRemoved becomes true when the handler calls OnMngDestruct, so a released
					// object loses its reference and is stopped here, one frame after release.
					ptr.RemoveRef ();
					ptr.Stop ();
				}

				if (ptr.GetStatus () == MovieObject.eStatus.Removed)
				{
					// Only a player that reached PlayEnd is disposed. One in Stop keeps its native
					// player so it can be prepared again later.
					if (ptr.GetStatusNative () == Player.Status.PlayEnd)
					{
						// ムービー再生が終了しているのでネイティブリソースを開放してOK.
						ptr.Destroy ();
					}

					// リファレンスゼロならアクティブオブジェクトから未使用オブジェクトに移動.
					if (ptr.Ref <= 0)
					{
						SinkObject(ptr);
					}
				}
			}
			// 未使用オブジェクトの更新.
			for (int i = m_InactiveObjs.Count - 1; i >= 0; i--)
			{
				MovieObject ptr = m_InactiveObjs [i];
				if (ptr.GetStatus () != MovieObject.eStatus.Removed)
				{
					ptr.Update ();
				}
			}
		}

		/**
		 *	@brief ムービー再生クラスの初期化.
		 *	@param localSaveData	ユーザーのセーブデータ
		 */
		public void Setup( LocalSaveData localSaveData )
		{

			// 必要数プールしておく.
			for (int i = 0; i < MOVIE_OBJ_POOL_NUM; i++)
			{
				MovieObject movieObject = CreateEmptyManagerObject ();

				m_InactiveObjs.Add (movieObject);
			}

			m_LocalSaveData = localSaveData;
		}

		// ムービー再生用の空オブジェクトを作成します.
		private MovieObject CreateEmptyManagerObject()
		{
			return new MovieObject ();
		}

		/**
		 *	@brief ホーム画面に戻った時にムービーマネージャの状態を初期化.
		 */
		public void ForceResetOnReturnTitle()
		{
			// アクティブなオブジェクトをリリースする.
			for (int i = m_ActiveObjs.Count - 1; i >= 0; i--)
			{
				MovieObject movieObject = m_ActiveObjs [i];

				movieObject.Stop ();
				SinkObject (movieObject);
			}
			m_ActiveObjs.Clear ();
		}

		// オブジェクトを要求.
		private MovieObject ScoopObject()
		{
			// Always takes the first pooled object. When both objects are active, it returns null
			// and the request fails.
			if (m_InactiveObjs.Count > 0)
			{
				MovieObject ptrMov = m_InactiveObjs[0];
				m_ActiveObjs.Add(ptrMov);
				m_InactiveObjs.Remove(ptrMov);
				return ptrMov;
			}
			return null;
		}

		/**
		 *	@brief オブジェクトを返却.
		 *	@param o	返却するオブジェクト
		 */
		private void SinkObject(MovieObject o)
		{
			if (o != null)
			{
				// Only an object currently in the active list is moved, so returning the same
				// object twice does not add a duplicate to the pool.
				if (!m_ActiveObjs.Remove(o))
				{
					return;
				}
				m_InactiveObjs.Add(o);
			}
		}

		/**
		 *	@brief ムービー再生中止ハンドラの解除.
		 *	@param hndl						ハンドル
		 *	@param stopIfStatusIsNotRemoved	再生中止も行う.
		 */
		public void RemoveHndl( MovieObjectHandler hndl, bool stopIfStatusIsNotRemoved = true )
		{
			// ハンドル解除.
			if (hndl != null)
			{
				// This only marks the object and drops its reference. The actual return to the
				// pool happens in the next Update.
				hndl.OnMngDestruct(stopIfStatusIsNotRemoved);
			}
		}

		/**
		 *	@brief ムービーの準備.
		 */
		public bool Prepare( MovieObjectHandler hndl, 
			string moviePath, MovieVolumeInformation volume = null, bool loop = false, bool alphaMovie = false,
			Graphic image = null, Material material = null
	    ){
			return RequestPrepare (hndl, moviePath, volume, loop, alphaMovie, image, material);
		}

		/**
		 *	@brief ムービーの再生.
		 */
		public bool Play( MovieObjectHandler hndl = null, 
            string moviePath = null, MovieVolumeInformation volume = null, bool loop = false, bool alphaMovie = false,
			Graphic image = null, Material material = null
	    ){
			return RequestPlay (hndl, moviePath, volume, loop, alphaMovie, image, material);
		}

		/**
		 *	@brief 事前にプールしているムービーオブジェクトに再生準備リクエスト.
		 */
		private	bool RequestPrepare(
            MovieObjectHandler hndl, string moviePath, MovieVolumeInformation volume = null, bool loop = false, bool alphaMovie = false,
            Graphic image = null, Material material = null)
		{
			// ハンドルが無い場合は処理しない.
			if (hndl == null)
			{
				return false;
			}

			// Request the started playback.
            MovieObject ptrMovie = ScoopObject();

			// failed start.
            if (ptrMovie == null)
            {
				// アベイラブルなオブジェクトはすべて現在再生中であり、再生要求を受け入れられません.
                return false;
            }

			// パスの指定があればムービーファイルをセット.
			bool isSuccess = false;
			// With no path, the object prepares whatever file its player already has set.
			if ( !string.IsNullOrEmpty(moviePath) )
			{
				isSuccess = ptrMovie.Prepare (moviePath, volume, loop, alphaMovie, image, material);
			}
			else
			{
				isSuccess = ptrMovie.Prepare ();
			}

			// Setup failed.
            if (isSuccess == false)
            {
				// A failed prepare gives the object straight back to the pool and leaves
				// m_JustBeforePrepareMovieObject unchanged.
				SinkObject (ptrMovie);
                return false;
            }

			m_JustBeforePrepareMovieObject = ptrMovie;
			hndl.OnMngConstruct (ptrMovie);

			return true;
		}

		/**
		 *	@brief 事前にプールしているムービーオブジェクトに再生リクエスト.
		 */
		private	bool RequestPlay( 
			MovieObjectHandler hndl = null, string moviePath = null, MovieVolumeInformation volume = null, bool loop = false, bool alphaMovie = false,
            Graphic image = null, Material material = null)
		{
			// 直前に準備したオブジェクトがあれば優先して使用する.
            MovieObject ptrMovie = m_JustBeforePrepareMovieObject;
			if (ptrMovie == null)
			{
				ptrMovie = ScoopObject ();
			}
			// Cleared whether or not playback succeeds, so a stored prepared object is used by at
			// most one Play call.
			m_JustBeforePrepareMovieObject = null;

			// 落とす.
			if (ptrMovie == null)
			{
				return false;
			}

			// パスの指定があればムービーを再生.
			bool isSuccess = false;
			if ( !string.IsNullOrEmpty(moviePath) )
			{
				isSuccess = ptrMovie.Play (moviePath, volume, loop, alphaMovie, image, material);
			}
			else
			{
				isSuccess = ptrMovie.Play ();
			}

			// Setup failed.
			if (isSuccess == false)
			{
				SinkObject (ptrMovie);
				return false;
			}

			if (hndl != null)
			{
				// The handler may already hold this object from Prepare. OnMngConstruct just sets
				// Ref to 1 again and clears the removed flag.
				hndl.OnMngConstruct (ptrMovie);
			}
			else
			{
				// With no handler, no reference is taken, so the object returns to the pool in the
				// first Update in which its status maps to Removed.
				ptrMovie.Constructed ();
			}

			return true;
		}

		/**
		 *	@brief ムービー辞書に登録されているムービーの数を返す.
		 */
		public int GetDictionarySize()
		{
			return m_MovieIndices.Count;
		}

		/**
		 *	@brief 辞書管理されている引数のパスを返す(なければnull).
		 */
		public string GetMoviePath( int i )
		{
			// Linear search by value. For example, if GetFiles returned x.usm then y.usm,
			// GetMoviePath(1) returns "y.usm", the bare file name, not a full path.
			foreach (KeyValuePair<string, int> pair in m_MovieIndices)
			{
				if (pair.Value == i)
				{
					return pair.Key;
				}
			}

			return null;
		}
	}
}
