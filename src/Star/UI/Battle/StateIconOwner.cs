/*
 * Pools status icons. New icons are cloned from an inactive prefab under this object. Returned
 * icons are hidden, moved back under this object and pushed on a stack for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// 状態アイコンの置き場. 使っていないアイコンを貸し出し、返してもらう.
	public class StateIconOwner : MonoBehaviour
	{
		[SerializeField]
		private StateIcon m_IconPrefab = null;

		private Stack<StateIcon> m_EmptyIcons = new Stack<StateIcon>();

		public void Setup()
		{
			// Clones copy the prefab's active state, so every scooped icon, new or reused, comes
			// out inactive and the caller must activate it.
			m_IconPrefab.GameObject.SetActive(false);
		}

		public GameObject ScoopEmptyIcon()
		{
			if (m_EmptyIcons.Count > 0)
			{
				return m_EmptyIcons.Pop().GameObject;
			}
			return Instantiate(m_IconPrefab, transform).GameObject;
		}

		public void SinkEmptyIcon(StateIcon icon)
		{
			icon.GameObject.SetActive(false);
			icon.RectTransform.SetParent(transform, false);
			// The stack does not check for duplicates, so an icon sunk twice is handed out twice.
			m_EmptyIcons.Push(icon);
		}
	}
}
