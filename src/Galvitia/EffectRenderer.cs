/*
 * Draws an effect through a MeshRenderer that it creates on demand, either in Start or when a
 * material is set, and copies the stored sorting order into it. OnEnable and OnDisable mirror this
 * component's enabled state onto that renderer. Start and OnDestroy register and unregister the
 * component with EffectObjectManager.
 */
using UnityEngine;
namespace Galvitia
{
	/**
	 * @class EffectRenderer
	 * @brief エフェクト描画用コンポーネント
	 */
	public class EffectRenderer : MonoBehaviour
	{
		[SerializeField] private Material m_Material = null;		///< エフェクトで使用するマテリアル

		private MeshRenderer m_MeshRenderer = null;					///< MeshRendererコンポーネント

		private int m_SortingOrder;									///< ソート順
		private bool m_isEnabled = true;							///< 有効フラグ

		/**
		 * @brief 起動初期化時
		 */
		void Start()
		{
			// Requires EffectObjectManager.Instance to exist before this Start runs.
			EffectObjectManager.Instance.RegisterRendererComponent(this);

			if( m_MeshRenderer == null )
			{
				m_MeshRenderer = this.gameObject.AddComponent<MeshRenderer>();
				m_MeshRenderer.sortingOrder = m_SortingOrder;
				m_MeshRenderer.material = m_Material;
				m_MeshRenderer.enabled = m_isEnabled;
			}

			this.enabled = m_isEnabled;
		}

		/**
		 * @brief 解放時
		 */
		void OnDestroy()
		{
			// Removal is skipped when no manager instance is left at destroy time.
			if(EffectObjectManager.Instance != null)
			{
				EffectObjectManager.Instance.RemoveRendererComponent(this);
			}
		}
		/**
		 * @brief 有効になったとき
		 */
		void OnEnable()
		{
			if( m_MeshRenderer != null )
			{
				m_MeshRenderer.enabled = true;
			}

			m_isEnabled = true;
		}

		/**
		 * @brief 無効になったとき
		 */
		void OnDisable()
		{
			if( m_MeshRenderer != null )
			{
				m_MeshRenderer.enabled = false;
			}

			m_isEnabled = false;
		}

		//プロパティ↓
		public Material material
		{
			get { return this.m_Material;}
			set
			{
				this.m_Material = value;

				if(m_MeshRenderer == null)
				{
					m_MeshRenderer = this.gameObject.AddComponent<MeshRenderer>();
					m_MeshRenderer.sortingOrder = m_SortingOrder;
				}

				m_MeshRenderer.material = m_Material;
			}
		}
		//プロパティ↑

		/**
		 * @brief ソート順を設定
		 * @param sortingOrder
		 */
		public void SetSortingOrder(int sortingOrder)
		{
			// Stored even when no renderer exists yet, so the value is applied when the
			// MeshRenderer is created.
			this.m_SortingOrder = sortingOrder;

			if( m_MeshRenderer == null )
			{
				return;
			}

			m_MeshRenderer.sortingOrder = m_SortingOrder;
		}
	}
}
