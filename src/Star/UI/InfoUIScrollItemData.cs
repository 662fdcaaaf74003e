/*
 * Plain data for one scroll list item: an ID, a URL, a sprite, start and end times, and an InfoUI
 * reference.
 */
using System;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// お知らせ画面のバナー一つ分.
	/// </summary>
	public class InfoUIScrollItemData : ScrollItemData
	{
		public int m_ID;
		public string m_URL;
		public Sprite m_Sprite;
		public DateTime m_startTime;
		public DateTime m_endTime;
		public InfoUI m_InfoUI;
	}
}
