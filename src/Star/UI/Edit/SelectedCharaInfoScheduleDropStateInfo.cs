/*
 * Shows one schedule drop as category, category number and count on a single text line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// スケジュール中にキャラが拾ってくるものの欄.
	/// </summary>
	public class SelectedCharaInfoScheduleDropStateInfo : SelectedCharaInfoDetailInfoBase
	{
		public class ApplyArgument : ApplyArgumentBase
		{
			public int m_CharaID;
			public UserScheduleData.DropState m_DropState;

			public ApplyArgument(int charaID, UserScheduleData.DropState dropState)
			{
				m_CharaID = charaID;
				m_DropState = dropState;
			}
		}

		[SerializeField]
		private Text m_Text;

		public override void Apply(ApplyArgumentBase argument)
		{
			// A direct cast, so any other ApplyArgumentBase subtype throws InvalidCastException.
			UserScheduleData.DropState dropState = ((ApplyArgument)argument).m_DropState;
			// Category number 7 with count 3 gives "<category> 7 x3".
			m_Text.text = dropState.m_Category + " " + dropState.m_CategoryNo + " x" + dropState.m_Num;
		}
	}
}
