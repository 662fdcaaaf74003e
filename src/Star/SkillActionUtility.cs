/*
 * Builds effect and hit-effect IDs from templates and moves full-screen effects in front of the
 * camera. Element keys are the lower-case enum name, or "none".
 */
using UnityEngine;

namespace Star
{
	// スキルアクション汎用処理.
	public static class SkillActionUtility
	{
		// 全画面エフェクトのIDに含まれる文字列.
		private const string SCREEN_EFFECT_KEY = "_screen";
		private const int SCREEN_EFFECT_SORTING_ORDER = 5000;

		// エフェクトID中の {0}=属性, {1}=クラス, {2}=モーション, {3}=グレード を置き換える.
		public static string ConvertEffectID(string effectID, eElementType elementType, eClassType classType, sbyte motionID, byte grade)
		{
			// Null or empty IDs come back unchanged, so callers can pass optional IDs through.
			if (string.IsNullOrEmpty(effectID))
			{
				return effectID;
			}
			// {1} becomes the class's numeric value, not its name: with class value 2 and motion
			// 3, "e_{1}_{2}" gives "e_2_3".
			return effectID
				.Replace("{0}", ElementKey(elementType))
				.Replace("{1}", ((int)classType).ToString())
				.Replace("{2}", motionID.ToString())
				.Replace("{3}", grade.ToString());
		}

		// 被弾エフェクトID. プレイヤー側は属性とグレード、敵側はグレードだけで決まる.
		public static string ConvertDmgEffectID(string tempEffectID, eElementType elementType, int grade, eDmgEffectType effectType)
		{
			if (string.IsNullOrEmpty(tempEffectID))
			{
				return null;
			}
			int[] range = SkillActionInfo_DamageEffect.DAMAGE_EFFECT_RANGE;
			// Grade is clamped between the first and last entries of the range, so a grade above
			// the last entry becomes the last entry.
			grade = Mathf.Clamp(grade, range[0], range[range.Length - 1]);
			if (effectType == eDmgEffectType.PL_Single || effectType == eDmgEffectType.PL_All)
			{
				return tempEffectID + "_" + ElementKey(elementType) + "_" + grade;
			}
			return tempEffectID + "_" + grade;
		}

		// 全画面エフェクトはカメラの正面に置き、手前に描く.
		public static void CorrectEffectParam(Camera camera, string effectID, ref Vector3 pos, ref int sortingOrder)
		{
			if (camera == null || string.IsNullOrEmpty(effectID) || !effectID.Contains(SCREEN_EFFECT_KEY))
			{
				return;
			}
			Transform trans = camera.transform;
			// Depth is the z distance from the camera. With camera z -10 and pos.z 0 it is 10, so
			// the effect is placed 10 units along the camera's forward, whichever way that points.
			float depth = pos.z - trans.position.z;
			pos = trans.position + trans.forward * Mathf.Abs(depth);
			sortingOrder = SCREEN_EFFECT_SORTING_ORDER;
		}

		private static string ElementKey(eElementType elementType)
		{
			if (elementType == eElementType.None)
			{
				return "none";
			}
			return elementType.ToString().ToLower();
		}
	}
}
