/*
 * Creates at most one instance of the assigned prefab under this transform and keeps it. GetInst
 * creates the instance on demand, so callers need not call Setup first.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 指定プレハブを自分の子として一つ生成して持つ.
	/// </summary>
	public class PrefabCloner : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_Prefab;

		private GameObject m_Inst;

		public GameObject Inst
		{
			get { return m_Inst; }
		}

		public bool IsExistPrefab()
		{
			return m_Prefab != null;
		}

		/// <summary>
		/// 未生成なら生成する. force なら既存のものを破棄して作り直す.
		/// </summary>
		public void Setup(bool force = false)
		{
			if (m_Inst != null)
			{
				if (!force)
				{
					return;
				}
				Destroy(m_Inst);
				m_Inst = null;
			}
			if (m_Prefab == null)
			{
				return;
			}
			// Passing false keeps the prefab's local position, rotation and scale relative to this
			// parent.
			m_Inst = Instantiate(m_Prefab, transform, false);
			m_Inst.SetActive(true);
		}

		public T GetInst<T>() where T : Component
		{
			Setup(false);
			if (m_Inst == null)
			{
				// This is null when no prefab is assigned.
				return null;
			}
			return m_Inst.GetComponent<T>();
		}
	}
}
