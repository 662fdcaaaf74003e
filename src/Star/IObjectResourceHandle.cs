/*
 * Holds one loaded object resource: its file name, key, loaded object, load handle and flags, with
 * m_UseNum starting at 1 for the first object made from it.
 */
using Galvitia;
using System;
using UnityEngine;

namespace Star {
	// リソースハンドルタイプ
	public class IObjectResourceHandle {
		public bool m_Active;
		public bool m_ReadWait;
		public bool m_Web;

		public int m_MappingNo;					//モデルだけどリレーションしてるクラスも同じ番号を持っている
		public int m_UseNum;					//オブジェクトが生成された数

		public uint m_UID;						//リソースキー
		
		public string m_FileName;
		public string m_FileExt;
		
		public UnityEngine.Object Obj;			//GameObjectリソース
		public Galvitia.GalvitiaResource.Handler m_Handle;
		
		public IObjectResourceHandle() {
			m_UseNum = 1;
			m_Handle = null;
		}
		
		public bool IsDone() {
			return m_Active;
		}
		/// <summary>
		/// The handle is nulled after being returned to ObjectResourceManager, so a second Release
		/// does not return it again.
		/// </summary>
		public void Release() {
			Obj = null;
			m_Active = false;
			if( m_Handle != null ) {
				ObjectResourceManager.ReleaseHandle( m_Handle );
				m_Handle = null;
			}
		}
		
		public virtual void SetUpResource(UnityEngine.Object pres) {}
	}
}
