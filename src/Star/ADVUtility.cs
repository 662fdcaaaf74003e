/*
 * Stateless helpers that map curve and stand position enums to tween and position values, and
 * check how many characters a scenario has.
 */
using UnityEngine;

namespace Star
{
	public static class ADVUtility
	{
		public static iTween.EaseType GetEaseType(eADVCurveType curveType)
		{
			switch (curveType)
			{
				case eADVCurveType.EaseIn:
					return iTween.EaseType.easeInQuad;
				case eADVCurveType.EaseOut:
					return iTween.EaseType.easeOutQuad;
				case eADVCurveType.EaseInOut:
					return iTween.EaseType.easeInOutQuad;
				// Any curve type not listed falls back to linear.
				default:
					return iTween.EaseType.linear;
			}
		}

		public static Vector3 GetStandPosition(eADVStandPosition standPos)
		{
			// The enum's integer value indexes the position table, which supplies only the x
			// offset.
			return new Vector3(ADVDefine.CHARA_POSITION[(int)standPos], 0f, 0f);
		}

		/// <summary>
		/// 二人以上のキャラが登場するクロスシナリオか.
		/// </summary>
		public static bool IsCrossScenario(int advID)
		{
			ADVListDB_Param param = GameSystem.Inst.DbMng.ADVListDB.GetParam(advID);
			// An unknown ID yields a default row with a null array, so the scenario counts as not
			// cross.
			if (param.m_NamedType == null)
			{
				return false;
			}
			int num = 0;
			for (int i = 0; i < param.m_NamedType.Length; i++)
			{
				if ((eCharaNamedType)param.m_NamedType[i] != eCharaNamedType.None)
				{
					num++;
				}
			}
			// Two or more entries other than None make the scenario cross; a single entry does
			// not.
			return num > 1;
		}
	}
}
