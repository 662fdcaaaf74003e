/*
 * Pairs a before and an after level display and forwards each call to one of them; only the after
 * side exposes its text and animation.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 処理前と処理後のレベル表示の組. 旧形式.
	/// </summary>
	public class SelectedCharaInfoLevelData : MonoBehaviour
	{
		[SerializeField]
		private SelectedCharaInfoLevelInfo m_Before;

		[SerializeField]
		private SelectedCharaInfoLevelInfo m_After;

		public void Setup()
		{
			m_Before.Setup();
			m_After.Setup();
		}

		/// <summary>
		/// Returns the after display's Text object itself, so callers can change it directly.
		/// </summary>
		public UnityEngine.UI.Text GetAfterLevelText()
		{
			return m_After.GetLevelText();
		}

		public void SetBeforeLevel(int nowLevel, int maxLevel)
		{
			// Passes no emphasis, so the level text keeps whatever color it already has.
			m_Before.SetLevel(nowLevel, maxLevel, null);
		}

		public void SetAfterLevel(int nowLevel, int maxLevel)
		{
			m_After.SetLevel(nowLevel, maxLevel, null);
		}

		public void PlayAfterLevelAnimation()
		{
			m_After.PlayAnimation();
		}

		public int GetAfterLevelAnimationState()
		{
			return m_After.GetAnimationState();
		}

		public void SetBeforeLimitBreakIconValue(int value)
		{
			m_Before.SetLimitBreakIconValue(value);
		}

		public void SetAfterLimitBreakIconValue(int value)
		{
			m_After.SetLimitBreakIconValue(value);
		}
	}
}
