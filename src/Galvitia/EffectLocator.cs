using UnityEngine;

namespace Galvitia
{
	/// <summary>
	/// A point an effect component emits from; owner is the GameObject created for it, if any.
	/// </summary>
	public class EffectLocator : MonoBehaviour
	{
		private GameObject m_Owner = null;

		public void Reset()
		{
			m_Owner = null;
		}

		public void SetOwner(GameObject owner)
		{
			m_Owner = owner;
		}

		public GameObject GetOwner()
		{
			return m_Owner;
		}
	}
}
