/*
 * Integer state holder with a table of allowed moves and an exit callback per state. Setup sizes
 * the table and clears all callbacks, so it must come before any other call. ChangeState checks
 * the table, while ForceChangeState skips the check; both run the old state's exit callback. For
 * example, after Setup(3) and AddTransit(0, 1), ChangeState(1) returns true and a following
 * ChangeState(0) returns false.
 */
using System;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// UIの状態番号を持ち, 許された遷移だけを通す.
	/// </summary>
	public class UIStateController : MonoBehaviour
	{
		private int m_NowState;
		private bool[,] m_Transit;
		private Action[] m_OnExit;

		public int NowState
		{
			get { return m_NowState; }
		}

		/// <summary>
		/// 状態数と初期状態を決める. isFreeTransit なら全ての遷移を許した状態から始める.
		/// </summary>
		public void Setup(int stateNum, int initState = 0, bool isFreeTransit = false)
		{
			m_Transit = new bool[stateNum, stateNum];
			m_OnExit = new Action[stateNum];
			for (int i = 0; i < stateNum; i++)
			{
				for (int j = 0; j < stateNum; j++)
				{
					m_Transit[i, j] = isFreeTransit;
				}
			}
			m_NowState = initState;
		}

		public void AddTransit(int from, int to, bool enable = true)
		{
			m_Transit[from, to] = enable;
		}

		/// <summary>
		/// 往復の遷移をまとめて設定する.
		/// </summary>
		public void AddTransitEach(int stateA, int stateB, bool enable = true)
		{
			m_Transit[stateA, stateB] = enable;
			m_Transit[stateB, stateA] = enable;
		}

		/// <summary>
		/// その状態から抜ける時に呼ばれる.
		/// </summary>
		public void AddOnExit(int state, Action onExit)
		{
			// Callbacks add up; only Setup clears them.
			m_OnExit[state] += onExit;
		}

		/// <summary>
		/// 許されていない遷移ならfalseを返して何もしない.
		/// </summary>
		public bool ChangeState(int state)
		{
			// Staying in place counts as a move: ChangeState(NowState) passes only if that
			// diagonal entry is allowed, and then the exit callback still runs.
			if (!m_Transit[m_NowState, state])
			{
				return false;
			}
			ForceChangeState(state);
			return true;
		}

		public void ForceChangeState(int state)
		{
			Action onExit = m_OnExit[m_NowState];
			// The new state is set before the callback runs, so NowState already reads the target
			// inside it.
			m_NowState = state;
			if (onExit != null)
			{
				onExit();
			}
		}

		/// <summary>
		/// 配下のアニメーションやUIGroupが開閉中か.
		/// </summary>
		public bool IsPlayingInOut()
		{
			AnimUIPlayer[] anims = GetComponentsInChildren<AnimUIPlayer>();
			for (int i = 0; i < anims.Length; i++)
			{
				if (!anims[i].IsEnd)
				{
					return true;
				}
			}
			UIGroup[] groups = GetComponentsInChildren<UIGroup>();
			for (int i = 0; i < groups.Length; i++)
			{
				if (groups[i].IsPlayingInOut)
				{
					return true;
				}
			}
			return false;
		}
	}
}
