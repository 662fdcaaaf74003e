/*
 * Scroll list icon item for the remove entry, holding one serialized button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.WeaponList
{
	/// <summary>
	/// 装備解除元のscroll用Item
	/// </summary>
	public class WeaponRemoveItem : ScrollItemIcon
	{
		[SerializeField]
		private CustomButton m_Button;
	}
}
