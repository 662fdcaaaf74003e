/*
 * Keeps a single EffectObjectManager that effect components register their mesh buffers and
 * renderers with. The first instance to wake claims Instance and resets its transform to the
 * origin with no rotation and unit scale. Later instances pass their game object to
 * Helper.DestroyAll. The lists allow duplicates, so registering one component twice stores it
 * twice.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Galvitia
{
	/**
	 * @class EffectObjectManager
	 * @brief EffectController管理クラス
	 */
	public class EffectObjectManager : MonoBehaviour
	{
		/// <summary>
		/// Null until the first Awake runs, so callers such as EffectRenderer.Start need a manager
		/// that is already in the scene.
		/// </summary>
		private static EffectObjectManager m_Instance = null;					///< 唯一のインスタンス

		private List<EffectMeshBuffer> m_MeshBufferList = new List<EffectMeshBuffer>();		///< EffectMeshBufferを管理するリスト
		private List<EffectRenderer> m_RendererList = new List<EffectRenderer>();			///< EffectRendererを管理するリスト

		[SerializeField]														///< Inspectorから編集可能
		private bool m_IsDontDestroyOnLoad = true;

		[System.NonSerialized]													///< 非シリアライズ
		public Transform m_ThisTransform;										///< ゲームオブジェクトのトランスフォームコンポーネントキャッシュ変数

		//プロパティ↓
		public static EffectObjectManager Instance
		{ 
			get{ return m_Instance; }
		}
		//プロパティ↑

		/**
		 * @brief 起動初期化
		 */
		void Awake()
		{
			if (m_Instance == null)
			{
				m_Instance = this;
				m_ThisTransform = this.transform;
				m_ThisTransform.position = Vector3.zero;
				m_ThisTransform.eulerAngles = Vector3.zero;
				m_ThisTransform.localScale = Vector3.one;

				if(m_IsDontDestroyOnLoad)
				{
					// Keeps the object across scene loads. A manager in the next scene then finds
					// Instance already set and is passed to Helper.DestroyAll.
					GameObject.DontDestroyOnLoad(this);
				}
			}
			else
			{
				Helper.DestroyAll (this.gameObject);
			}
		}

		/**
		 * @brief 更新
		 */
		void Update()
		{
			foreach(var meshBuffer in m_MeshBufferList)
			{
			}
		}

		/**
		 * @brief meshBufferをリストに登録
		 */
		public bool RegisterMeshBufferComponent(EffectMeshBuffer meshBuffer)
		{
			m_MeshBufferList.Add(meshBuffer);
			return true;
		}

		/**
		 * @brief meshBufferをリストから除去
		 */
		public bool RemoveMeshBufferComponent(EffectMeshBuffer meshBuffer)
		{
			// Removes only the first matching entry; false means the component was not registered.
			int idx = m_MeshBufferList.IndexOf(meshBuffer);
			if( idx < 0 ){ return false; }

			m_MeshBufferList.RemoveAt(idx);
			return true;
		}
		/**
		 * @brief rendererをリストに登録
		 */
		public bool RegisterRendererComponent(EffectRenderer renderer)
		{
			m_RendererList.Add(renderer);
			return true;
		}

		/**
		 * @brief rendererをリストから除去
		 */
		public bool RemoveRendererComponent(EffectRenderer renderer)
		{
			int idx = m_RendererList.IndexOf(renderer);
			if( idx < 0 ){ return false; }

			m_RendererList.RemoveAt(idx);
			return true;
		}

	}
}
