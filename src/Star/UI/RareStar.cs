/*
 * Shows every star up to and including the rarity's index, so a value of 2 lights stars 0 through
 * 2.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// レアリティの数だけ星を出す.
	/// </summary>
	public class RareStar : MonoBehaviour
	{
		/// <summary>★1から順.</summary>
		[SerializeField]
		private GameObject[] m_Stars;

		public void Apply(eRare rare)
		{
			for (int i = 0; i < m_Stars.Length; i++)
			{
				m_Stars[i].SetActive(i <= (int)rare);
			}
		}
	}
}
