/*
 * Shows one day's reward cell on a login bonus page: the reward icon, a day number for event
 * bonuses, and a received mark animated by an AnimUIPlayer. Apply takes a RewardUIData, ApplyIcon
 * sets the sprite separately, and SetIconState drives the mark. RewardUIData and PageUIData carry
 * the data for cells and pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Star.UI.LoginBonus;

namespace Star.UI.LoginBonus
{
	public class BonusPanel : MonoBehaviour
	{
		public enum eIconState
		{
			None,
			Anim,
			Received,
		}

		[SerializeField]
		private Image m_Icon = null;

		[SerializeField]
		private AnimUIPlayer m_GetIcon = null;

		[SerializeField][Tooltip("日数表示　Eventのみ使用")]
		private Image m_DayImage = null;
		[SerializeField][Tooltip("日数表示スプライト　Eventのみ使用")]
		private Sprite[] m_EventDaySprites = null;

		[SerializeField][Tooltip("Getアイコンにスケールをかけるためのオブジェクト")]
		private RectTransform m_GetIconScale = null;

		private int m_Day = 0;
		private int m_IconID = -1;


		public int GetDay()
		{
			return m_Day;
		}

		public int GetIconID()
		{
			return m_IconID;
		}

		/// <summary>
		/// Event rewards pick the day sprite by day, so day 3 uses m_EventDaySprites[3] and the
		/// array must cover the highest day; both the icon and the mark shrink to 0.75 scale.
		/// Normal rewards hide the day image and set scale 1 explicitly, so a reused panel drops
		/// any earlier event scaling.
		/// </summary>
		public void Apply(RewardUIData uiData)
		{
			m_Day = uiData.m_Day;
			m_IconID = uiData.m_IconID;
			if (uiData.m_IsEvent)
			{
				m_DayImage.enabled = true;
				m_DayImage.sprite = m_EventDaySprites[uiData.m_Day];
				m_Icon.GetComponent<RectTransform>().localScale = Vector3.one * 0.75f;
				m_GetIconScale.localScale = Vector3.one * 0.75f;
			}
			else
			{
				m_DayImage.enabled = false;
				m_Icon.GetComponent<RectTransform>().localScale = Vector3.one;
				m_GetIconScale.localScale = Vector3.one;
			}
		}

		public void ApplyIcon(Sprite sprite)
		{
			m_Icon.sprite = sprite;
		}

		/// <summary>
		/// Only clears the sprite reference; the panel object itself stays.
		/// </summary>
		public void Destroy()
		{
			m_Icon.sprite = null;
		}

		public void SetIconState( eIconState state )
		{
			switch (state)
			{
				case eIconState.None:
					m_GetIcon.Hide();
					break;
				case eIconState.Anim:
					// Hiding first makes the in animation start again from the hidden state.
					m_GetIcon.Hide();
					m_GetIcon.PlayIn();
					break;
				case eIconState.Received:
					// Received shows the mark straight away, with no animation.
					m_GetIcon.Show();
					break;
			}
		}

		public bool IsPlayingAnim()
		{
			// True during either the in or the out phase of the mark.
			return m_GetIcon.State == AnimUIPlayer.STATE_IN || m_GetIcon.State == AnimUIPlayer.STATE_OUT;
		}
	}

	public class RewardUIData
	{
		public bool m_IsEvent;
		public int m_IconID;
		public int m_Day;

		public RewardUIData(bool isEvent, int iconID, int day)
		{
			m_IsEvent = isEvent;
			m_IconID = iconID;
			m_Day = day;
		}
	}

	public class PageUIData
	{
		public enum eType
		{
			Normal,
			Event,
		}

		public eType m_Type;
		public int m_ImgID = -1;
		public List<RewardUIData> m_RewardList;
		public int m_CurrentIdx = 0;

		public PageUIData(eType type, int imgID, List<RewardUIData> rewardList, int currentIdx)
		{
			m_Type = type;
			m_ImgID = imgID;
			// The list is kept by reference, not copied, so later changes by the caller show here.
			m_RewardList = rewardList;
			m_CurrentIdx = currentIdx;
		}
	}
}
