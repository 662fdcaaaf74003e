/*
 * Shows one status icon by picking a sprite from an array indexed by the icon type, and turns one
 * battle status flag with its signed value into that icon type. Apply stores the type, swaps the
 * sprite when the index fits the array, and hides the Image for None. The conversion relies on
 * runs of enum members that share the same order, so a flag's offset from the start of its run
 * becomes the offset within the matching icon type run.
 */
using Star.BattleInfo;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// 状態アイコン1つ. 種類ごとの絵は m_Sprites(eStateIconType順).
	public class StateIcon : MonoBehaviour
	{
		[SerializeField]
		private Image m_Image = null;
		[SerializeField]
		private Sprite[] m_Sprites = null;

		/// <summary>
		/// Filled on the first read by the GameObject and RectTransform properties, so later reads
		/// reuse the cached reference.
		/// </summary>
		private GameObject m_GameObject;
		private RectTransform m_RectTransform;
		private eStateIconType m_Type = eStateIconType.None;

		public GameObject GameObject
		{
			get
			{
				if (m_GameObject == null)
				{
					m_GameObject = gameObject;
				}
				return m_GameObject;
			}
		}

		public RectTransform RectTransform
		{
			get
			{
				if (m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}

		public eStateIconType Type { get { return m_Type; } }

		public void Apply(eStateIconType type)
		{
			m_Type = type;
			int idx = (int)type;
			// An index outside the array leaves the previous sprite in place, but the next line
			// still shows or hides the Image.
			if (m_Sprites != null && idx >= 0 && idx < m_Sprites.Length)
			{
				m_Image.sprite = m_Sprites[idx];
			}
			m_Image.enabled = type != eStateIconType.None;
		}

		/// <summary>
		/// GetFlagForUIStatusIcon の1要素をアイコン種類にする. 値の符号で上昇/下降を選ぶ.
		/// 上昇と下降を両方持つ要素は isUp で向きを指定する.
		/// </summary>
		public static eStateIconType ConvertUIStatusIconToType(eFlagForUIStatusIcon flag, sbyte value, bool isUp)
		{
			// A zero value has no sign, so isUp breaks the tie: value -2 gives down, value 3 gives
			// up, and value 0 with isUp true gives up.
			bool up = value > 0 || (value == 0 && isUp);
			int idx = (int)flag;
			if (flag >= eFlagForUIStatusIcon.StatusAtk && flag <= eFlagForUIStatusIcon.StatusLuck)
			{
				// For example, a flag two places after StatusAtk gives the member two places after
				// StatusAtkUp, or two places after StatusAtkDown when the value is negative.
				int offset = idx - (int)eFlagForUIStatusIcon.StatusAtk;
				return (up ? eStateIconType.StatusAtkUp : eStateIconType.StatusAtkDown) + offset;
			}
			if (flag >= eFlagForUIStatusIcon.Confusion && flag <= eFlagForUIStatusIcon.Isolation)
			{
				// Ailment flags have no direction, so the result ignores up.
				return eStateIconType.Confusion + (idx - (int)eFlagForUIStatusIcon.Confusion);
			}
			if (flag >= eFlagForUIStatusIcon.ResistFire && flag <= eFlagForUIStatusIcon.ResistSun)
			{
				// eStateIconType の属性は 火,風,土,水,月,太陽 の順.
				eStateIconType baseType = up ? eStateIconType.ElementFireUp : eStateIconType.ElementFireDown;
				// Each element is matched by name, so the result follows the icon order even if
				// the resist flags are ordered differently. ResistFire, and any other flag in the
				// range, falls through to baseType.
				switch (flag)
				{
				case eFlagForUIStatusIcon.ResistWind: return baseType + 1;
				case eFlagForUIStatusIcon.ResistEarth: return baseType + 2;
				case eFlagForUIStatusIcon.ResistWater: return baseType + 3;
				case eFlagForUIStatusIcon.ResistMoon: return baseType + 4;
				case eFlagForUIStatusIcon.ResistSun: return baseType + 5;
				}
				return baseType;
			}
			switch (flag)
			{
			case eFlagForUIStatusIcon.StateAbnormalAdditionalProbability:
				return up ? eStateIconType.StateAbnormalAdditionalProbabilityUp : eStateIconType.StateAbnormalAdditionalProbabilityDown;
			case eFlagForUIStatusIcon.StateAbnormalDisable: return eStateIconType.StateAbnormalDisable;
			case eFlagForUIStatusIcon.WeakElementBonus: return eStateIconType.WeakElementBonus;
			case eFlagForUIStatusIcon.NextAtkUp: return eStateIconType.NextAtkUp;
			case eFlagForUIStatusIcon.NextMgcUp: return eStateIconType.NextMgcUp;
			case eFlagForUIStatusIcon.NextCritical: return eStateIconType.NextCritical;
			case eFlagForUIStatusIcon.Barrier: return eStateIconType.Barrier;
			case eFlagForUIStatusIcon.Hate: return up ? eStateIconType.HateUp : eStateIconType.HateDown;
			case eFlagForUIStatusIcon.Regene: return eStateIconType.Regene;
			}
			// Flags that match none of the branches above give None, which Apply turns into a
			// hidden Image.
			return eStateIconType.None;
		}
	}
}
