/*
 * Creates and tracks instances from a prefab list loaded as a resource, using a growable slot
 * table. Initialize makes four empty slots and requests a handle from ObjectResourceManager.
 * CallbackResObj later pulls the TownObjectDataBase list out of the loaded asset.
 * GetNextObjectInCache instantiates a fresh copy of the requested list entry into the first free
 * slot, and FreeObjectInCache destroys that copy and frees the slot, so slots are reused but
 * objects are not. Destroy removes any remaining copies and releases the handle.
 */
using System;
using UnityEngine;

namespace Star
{
	[Serializable]
	public class TownResourceObjectData
	{
		private class TCacheObjectState
		{
			public GameObject	m_Object;
			public bool			m_Active;		//オブジェクト有りなし
		}
	
	
		private TCacheObjectState[]	m_Objects;
		private int m_CacheSize;
		/// <summary>
		/// Set only by the load callback. GetNextObjectInCache reads it, so requests must wait
		/// until loading has finished.
		/// </summary>
		private TownObjectDataBase	m_ObjectList;
		private Galvitia.GalvitiaResource.Handler m_Handle;


		public void Initialize(string pfilename)
		{
			//実体バッファを作るかそもそも基本モデルを保管しておくかをここでやるか
			m_Objects = new TCacheObjectState[4];
			m_CacheSize = 4;
			for(int i = 0; i < m_CacheSize; i++)
			{
				m_Objects[i] = new TCacheObjectState();
			}
			m_Handle = ObjectResourceManager.CreateHandle(pfilename, CallbackResObj );
		}
		
		//ハンドルからの該当リソースの切り出し
		private void CallbackResObj(Galvitia.GalvitiaResource.Handler phandle )
		{
			// Keeps the handle passed in. The list is taken only when the load is done and the
			// asset yields a GameObject carrying TownObjectDataBase; otherwise m_ObjectList stays
			// unset.
			m_Handle = phandle;
			if(m_Handle.IsDone)
			{
				GameObject obj = m_Handle.GetAsset<GameObject>();
				if(obj != null)
				{
					//リストセット発行
					m_ObjectList = obj.GetComponent<TownObjectDataBase>();
				}
			}
		}

		public void Destroy()
		{
			if(m_Objects != null)
			{
				for(int i = 0; i < m_Objects.Length; i++)
				{
					// Slots emptied by FreeObjectInCache hold no object, hence the null check
					// before destroying.
					if( m_Objects[i].m_Object != null)
					{
						UnityEngine.Object.Destroy( m_Objects[i].m_Object );
					}
					m_Objects[i].m_Object = null;
				}
				m_Objects = null;
			}
			m_CacheSize = 0;
			if(m_Handle != null)
			{
				ObjectResourceManager.ReleaseHandle( m_Handle );
				m_Handle = null;
			}
		}



		public GameObject GetNextObjectInCache( int fmodelno )
		{
			GameObject retobj = null;
			// バッファ内に未使用の実態があれば使用する
			int reqindex = -1;
			// サイズ取得
			for (int i = 0; i < m_CacheSize; i++ )
			{
				if( !m_Objects[i].m_Active )
				{
					reqindex = i;
					break;
				}
			}
			//再確保のチャンス該当オブジェクトが見つからない
			if( reqindex < 0 )
			{
				// With no free slot, the table grows by four empty slots and the first new one is
				// used. For example, 4 busy slots become 8 and index 4 is filled.
				TCacheObjectState[] buff = new TCacheObjectState[m_CacheSize + 4];
				for( int i = 0; i < m_CacheSize; i++)
				{
					buff[i] = m_Objects[i];
				}
				for( int i = m_CacheSize; i < m_CacheSize + 4; i++)
				{
				    buff[i] = new TCacheObjectState();
				}
				m_Objects = null;
				m_Objects = buff;
				reqindex = m_CacheSize;
				m_CacheSize += 4;
			}
			// A new copy of m_List[fmodelno] is made on every call; Instantiate without a parent
			// places it at the scene root.
			m_Objects[reqindex].m_Object = retobj = UnityEngine.Object.Instantiate(m_ObjectList.m_List[fmodelno]);
			m_Objects[reqindex].m_Active = true;
			return retobj;
		}

		public void FreeObjectInCache( GameObject pobj )
		{
			for( int i = 0; i < m_CacheSize; i++ )
			{
				// The slot is matched by reference and its object is destroyed rather than kept.
				// Objects not found in the table are ignored.
				if( m_Objects[i].m_Object == pobj )
				{
					m_Objects[i].m_Active = false;
					UnityEngine.Object.Destroy( m_Objects[i].m_Object );
					m_Objects[i].m_Object = null;
					break;
				}
			}
		}

	}
}
