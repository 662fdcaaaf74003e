/*
 * Pools instances of one prefab under a shared parent so town objects can be reused rather than
 * created and destroyed each time. Initialize builds m_CacheSize inactive wrapper GameObjects, and
 * each wrapper holds one prefab instance as its child. GetNextObjectInCache hands out the first
 * slot not marked active, growing the pool by four when every slot is taken. It returns the
 * wrapper, not the prefab instance, and leaves it inactive for the caller to enable.
 * FreeObjectInCache marks the slot free, puts the wrapper back under the parent and hides it.
 * Initialize must run before the other calls, and Destroy empties the pool.
 */
using System;
using UnityEngine;

namespace Star
{
	[Serializable]
	public class TownCacheObjectData
	{
		/// <summary>
		/// One pool slot: the wrapper object and whether it is currently handed out.
		/// </summary>
		public class TCacheObjectState
		{
			public GameObject	m_Object;
			public bool			m_Active;		//オブジェクト有りなし

		}

		public GameObject Prefab
		{
			get { return m_Prefab; }
		}

		public int CacheSize
		{ 
			get{ return m_CacheSize; } 
		}


		/// <summary>
		/// Sets the prefab and size, then builds the pool. The single-argument overload instead
		/// uses the values already serialized from the inspector, where the size defaults to 1.
		/// </summary>
		public void Initialize(GameObject prefab,int cacheSize,Transform parent)
		{
			m_Prefab = prefab;
			m_CacheSize = cacheSize;
			Initialize(parent);
		}

		public void Initialize(Transform parent)
		{
			m_Parent = parent;
			//実体バッファを作るかそもそも基本モデルを保管しておくかをここでやるか
			m_Objects = new TCacheObjectState[m_CacheSize];
			for(int i = 0;i<m_CacheSize;i++)
			{
			    m_Objects[i] = new TCacheObjectState();
				// Each wrapper is an empty GameObject named after the instance plus the slot
				// index, so an instance named "X(Clone)" in slot 2 gives "X(Clone)2". The instance
				// is parented under the wrapper with its local transform kept.
				GameObject obj = UnityEngine.Object.Instantiate(m_Prefab) as GameObject;
				m_Objects[i].m_Object = new GameObject(obj.name+i);
				m_Objects[i].m_Object.transform.SetParent(m_Parent,false);
				m_Objects[i].m_Object.SetActive(false);
                obj.transform.SetParent( m_Objects[i].m_Object.transform , false );
			}

		}
		/// <summary>
		/// Destroying a wrapper also takes its child instance. The prefab and size are reset to
		/// null and 0, so Initialize must be given a prefab and size again before the pool can be
		/// rebuilt.
		/// </summary>
		public void Destroy()
		{
			if(m_Objects != null)
			{
				for(int i = 0;i<m_Objects.Length;i++)
				{
					UnityEngine.Object.Destroy(m_Objects[i].m_Object);
					m_Objects[i].m_Object = null;
				}
				m_Objects = null;
			}

			m_Prefab = null;
			m_CacheSize = 0;
		}



		public GameObject GetNextObjectInCache()
		{
			GameObject retobj = null;
			// バッファ内に未使用の実態があれば使用する
			for (int i = 0; i < m_CacheSize; i++ )
			{
				if( !m_Objects[i].m_Active )
				{
					retobj = m_Objects[i].m_Object;
					m_Objects[i].m_Active = true;
					break;
				}
			}
			//再確保のチャンス該当オブジェクトが見つからない
			if(retobj == null)
			{
				// To grow, the existing slots are copied into an array four longer and the new
				// tail is filled with fresh wrappers. For example, with 4 slots all active the
				// array becomes 8, slot 4 is returned and m_CacheSize becomes 8.
				TCacheObjectState[] buff = new TCacheObjectState[m_CacheSize + 4];
				for( int i = 0; i < m_CacheSize; i++ )
				{
					buff[i] = m_Objects[i];
				}
   				for( int i = m_CacheSize; i < m_CacheSize + 4; i++ )
				{
				    buff[i] = new TCacheObjectState();
					GameObject obj = UnityEngine.Object.Instantiate(m_Prefab) as GameObject;
					buff[i].m_Object = new GameObject(obj.name+i);
					buff[i].m_Object.transform.SetParent(m_Parent,false);
					buff[i].m_Object.SetActive(false);
				    obj.transform.SetParent( buff[i].m_Object.transform , false );
				}
				m_Objects = null;
				m_Objects = buff;
				// The first new slot sits at the old m_CacheSize, so it is taken before the size
				// is bumped.
				retobj = m_Objects[m_CacheSize].m_Object ;
				m_Objects[m_CacheSize].m_Active = true;
				m_CacheSize += 4;
			}
			return retobj;
		}

		/// <summary>
		/// The slot is found by wrapper reference, and an object that did not come from this pool
		/// is ignored. Reparenting undoes any SetParent the caller did while using the wrapper.
		/// </summary>
		public void FreeObjectInCache( GameObject pobj )
		{
			for(int i = 0; i < m_CacheSize; i++)
			{
				if(m_Objects[i].m_Object == pobj)
				{
					m_Objects[i].m_Active = false;
					m_Objects[i].m_Object.transform.SetParent(m_Parent,false);
					m_Objects[i].m_Object.SetActive(false);
					break;
				}
			}
		}


		/// <summary>
		/// Slot array; its length equals m_CacheSize after Initialize and after every growth.
		/// </summary>
		private TCacheObjectState[]	m_Objects;
		[SerializeField]
		private int m_CacheSize = 1;

		[SerializeField]
		private GameObject			m_Prefab;

		/// <summary>
		/// Parent that every wrapper returns to when freed.
		/// </summary>
		private Transform m_Parent;
	}



}
