/*
 * Runs the treasure-box drop effects. PlayTreasureBox creates a handler and keeps it only if Play
 * succeeds, Update ticks every live handler and drops the finished ones, and Destroy stops them
 * all. Setup must run first, so that a null parent can fall back to the stored one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// 宝箱ドロップ演出の管理.
	public class BattleDropObjectManager
	{
		private Transform m_Parent;
		private List<BattleTreasureBoxHandler> m_TreasureBoxes = new List<BattleTreasureBoxHandler>();

		public void Setup(Transform parent)
		{
			m_Parent = parent;
		}

		public void Destroy()
		{
			for (int i = 0; i < m_TreasureBoxes.Count; i++)
			{
				m_TreasureBoxes[i].Stop();
			}
			m_TreasureBoxes.Clear();
		}

		public void Update()
		{
			// Walks the list backwards, so RemoveAt does not skip the handler that follows a
			// removed one.
			for (int i = m_TreasureBoxes.Count - 1; i >= 0; i--)
			{
				BattleTreasureBoxHandler hndl = m_TreasureBoxes[i];
				hndl.Update();
				if (!hndl.IsPlaying())
				{
					m_TreasureBoxes.RemoveAt(i);
				}
			}
		}

		public void PlayTreasureBox(BattleDropItem dropItem, Vector3 startPos, Vector3 targetPos, Transform parent, int sortingOrder, Action<BattleDropItem> onComplete)
		{
			BattleTreasureBoxHandler hndl = new BattleTreasureBoxHandler();
			hndl.SetParameters(dropItem, startPos, targetPos, onComplete);
			if (hndl.Play(parent != null ? parent : m_Parent, sortingOrder))
			{
				m_TreasureBoxes.Add(hndl);
			}
			else
			{
				// 演出できなくても入手は確定させる.
				onComplete.Call(dropItem);
			}
		}

		/// <summary>
		/// Returns true while any box is still playing, and false when the list is empty.
		/// </summary>
		public bool IsPlayingTreasureBox()
		{
			for (int i = 0; i < m_TreasureBoxes.Count; i++)
			{
				if (m_TreasureBoxes[i].IsPlaying())
				{
					return true;
				}
			}
			return false;
		}
	}
}
