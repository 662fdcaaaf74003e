using UnityEngine;

namespace Galvitia
{
	/// <summary>
	/// Type codes of effect values and per-component writes into them.
	/// </summary>
	public static class EffectHelper
	{
		private static readonly System.Type[] TYPES =
		{
			typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
			typeof(float), typeof(double), typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Color),
			typeof(s32), typeof(f32), typeof(Float2), typeof(Float3), typeof(Float4), typeof(RGBA),
			typeof(RangePareFloat), typeof(RangePareInt), typeof(RangePareVector2), typeof(RangePareVector3), typeof(RangePareVector4), typeof(RangePareColor),
			typeof(RangeValueInt), typeof(RangeValueFloat), typeof(RangeValueVector2), typeof(RangeValueVector3), typeof(RangeValueVector4), typeof(RangeValueColor),
		};

		// TYPES の並びは eEffectAnimTypeCode の Bool 以降と同じ
		public static eEffectAnimTypeCode GetTypeCodeFromType(System.Type type)
		{
			int idx = System.Array.IndexOf(TYPES, type);
			return idx < 0 ? eEffectAnimTypeCode.Invalid : (eEffectAnimTypeCode)idx;
		}

		// 色の1成分(0:r 1:g 2:b 3:a)を設定する。tgtIdx は単一の値では使わない
		public static void Set(ref Color color, int tgtIdx, int componentIdx, float value)
		{
			color[componentIdx] = value;
		}
	}
}
