/*
 * Activates only the icon whose index equals the rarity's numeric value; a value outside the array
 * shows no icon.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// レアリティのアイコンを一つ出す.
	/// </summary>
	public class RareIcon : MonoBehaviour
	{
		/// <summary>★1から順.</summary>
		[SerializeField]
		private GameObject[] m_Icons;

		public void Apply(eRare rare)
		{
			for (int i = 0; i < m_Icons.Length; i++)
			{
				m_Icons[i].SetActive(i == (int)rare);
			}
		}
	}
}
