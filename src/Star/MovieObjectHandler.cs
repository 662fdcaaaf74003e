/*
 * Binds a caller to one pooled MovieObject for the manager. OnMngConstruct, called by the manager,
 * stores the object, sets its reference and clears its removed flag. OnMngDestruct flags the
 * object as removed, can stop it, drops the reference and forgets the object, so the manager's
 * next Update stops it and returns it to the pool. The other methods pass calls through to the
 * bound object and return false when there is none.
 */
using UnityEngine;

namespace Star
{
	// ムービーオブジェクトのハンドラ.
    public class MovieObjectHandler
    {
		/* 参照するオブジェクト */
		private MovieObject	m_Object = null;

		/**
		 *	@brief ムービー管理クラス構築用イベント.
		 */
        public void OnMngConstruct(MovieObject o)
        {
			// ムービーオブジェクト保持.
			if (o != null)
			{
				m_Object = o;
				m_Object.AddRef ();
				// Clears the removed flag so the manager's Update does not stop and return this
				// object to the pool.
				m_Object.Constructed (); // これを行うことでRemovedしていない旨が呼び出される.
			}
        }

		/**
		 *	@brief ムービー管理クラス解除用イベント.
		 *	@param stopIfStatusIsNotRemoved	再生中止も行う.
		 */
        public void OnMngDestruct(bool stopIfStatusIsNotRemoved)
        {
            // ムービーオブジェクト参照解除.
            if (m_Object != null)
            {
				// Flags the object so the manager's next Update drops its reference and stops it.
				m_Object.CallRemoved ();

				if (stopIfStatusIsNotRemoved)
				{
					// Stops only an object that is not already in Stop or PlayEnd.
					if (m_Object.GetStatus () != MovieObject.eStatus.Removed)
					{
						m_Object.Stop ();
					}
				}

				m_Object.RemoveRef();
				m_Object = null;
            }
        }

		/**
		 *	@brief ムービーオブジェクトが存在しているかどうか(ハンドラと関連しているかどうか).
		 */
		public bool IsAvailable()
		{
			if( m_Object != null )
			{
				return true;
			}

			return false;
		}

		/**
		 *	@brief ムービーの再生準備が完了したかどうか.
		 */
		public bool IsCompletePrepare()
		{
			if (m_Object != null)
			{
				return m_Object.IsCompletePrepare ();
			}
			return false;
		}

		/**
		 *	@brief ムービーの再生がポーズ中かどうか.
		 */
		public bool IsPaused()
		{
			if (m_Object != null)
			{
				return m_Object.IsPaused ();
			}

			return false;
		}

		/**
		 *	@brief ムービーが再生中かどうか.
		 */
		public bool IsPlaying( bool isIgnorePaused = false )
		{
			if (m_Object != null && m_Object.GetStatus() == MovieObject.eStatus.Playing )
			{
				if ( isIgnorePaused == true )
				{
					return true;
				}
				else
				{
					// With isIgnorePaused false, a paused movie does not count as playing.
					return (m_Object.IsPaused () != true);
				}
			}

			return false;
		}

		/**
		 *	@brief 再生.
		 */
		public bool Play()
		{
			if (m_Object != null)
			{
				return m_Object.Play ();
			}

			return false;
		}

		/**
		 *	@brief 停止.
		 */
		public bool Stop()
		{
			if (m_Object != null)
			{
				return m_Object.Stop ();
			}

			return false;
		}

		/**
		 *	@brief 一時停止.
		 */
		public bool Suspend()
		{
			if (m_Object != null)
			{
				return m_Object.Suspend ();
			}

			return false;
		}

		/**
		 *	@brief 再開.
		 */
		public bool Resume()
		{
			if (m_Object != null)
			{
				m_Object.Resume ();
			}

			return false;
		}

		/**
		 *	@brief 音量の値を指定.
		 */
		public bool SetVolume( float volume )
		{
			if (m_Object == null)
			{
				return false;
			}

			m_Object.SetVolume(volume);

			return true;
		}
    }
}
