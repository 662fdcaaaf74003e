/*
 * Writes a "Lv now/max" label with an optional color change, sets the limit break icon, and starts
 * a key frame animation or reports its state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// レベルと限界突破の表示.
	/// </summary>
	public class SelectedCharaInfoLevelInfo : MonoBehaviour
	{
		/// <summary>
		/// レベル表示の強調. nullなら強調しない.
		/// </summary>
		public class EmphasisExpressionInfo
		{
			public Color m_Color;
		}

		[SerializeField]
		private Text m_LevelText;

		[SerializeField]
		private LimitBreakIcon m_LimitBreakIcon;

		[SerializeField]
		private KeyFrame m_KeyFrame;

		public void Setup()
		{
		}

		public Text GetLevelText()
		{
			return m_LevelText;
		}

		public void SetLevel(int nowLevel, int maxLevel, EmphasisExpressionInfo info)
		{
			// For level 12 with a cap of 40, this gives "Lv12/40".
			m_LevelText.text = "Lv" + nowLevel + "/" + maxLevel;
			// With null info the color is left alone, so an earlier emphasis color stays until a
			// new info is passed.
			if (info != null)
			{
				m_LevelText.color = info.m_Color;
			}
		}

		public void SetLimitBreakIconValue(int value)
		{
			m_LimitBreakIcon.SetValue(value);
		}

		public void PlayAnimation()
		{
			m_KeyFrame.PlayIn();
		}

		public int GetAnimationState()
		{
			// The key frame's state enum is returned as its int value.
			return (int)m_KeyFrame.State;
		}
	}
}
