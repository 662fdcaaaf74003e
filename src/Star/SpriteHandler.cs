/*
 * Wraps one resource loader handle for a sprite, together with its path and a reference count kept
 * by SpriteManager. Obj stays null until the load has finished without error.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
	/// <summary>
	/// SpriteManagerが読み込むスプライトのハンドラ
	/// </summary>
	public class SpriteHandler
	{
		private GalvitiaResource.Handler m_Hndl;

		public SpriteHandler(string path, GalvitiaResource.Handler hndl)
		{
			Path = path;
			m_Hndl = hndl;
		}

		public string Path { get; private set; }

		public GalvitiaResource.Handler Hndl
		{
			get { return m_Hndl; }
		}

		/// <summary>SpriteManagerでの参照数</summary>
		public int RefCount { get; set; }

		/// <summary>読み込みが終わってスプライトを使えるか</summary>
		public bool IsAvailable()
		{
			return m_Hndl != null && m_Hndl.IsDone && !m_Hndl.IsError;
		}

		public Sprite Obj
		{
			get { return IsAvailable() ? m_Hndl.GetAsset<Sprite>() : null; }
		}
	}
}
