/*
 * Wraps effect rule values in generic holders that report their System.Type and an effect type
 * code. EffectRuleParam holds a single value and EffectRuleArrayParam holds an array. Both compute
 * the type code once in their constructor, mapping enums to Enum and passing every other type to
 * EffectHelper.GetTypeCodeFromType. The non-generic subclasses give each supported element type
 * its own closed, serializable class.
 */
using UnityEngine;

namespace Galvitia
{
	/**
	 * @class EffectRuleParam
	 * @breaf エフェクトルール用のパラメータクラス
	 */
	[System.Serializable]
	public class EffectRuleParam<TYPE> :EffectRuleParamBase where TYPE : new()
	{
		/// <summary>
		/// Computed once from TYPE in the constructor and not changed afterwards.
		/// </summary>
		private eEffectAnimTypeCode m_TypeCode;
		private System.Type m_OrType;

		public TYPE m_Value;

		public EffectRuleParam()
		{
			m_OrType = typeof(TYPE);
			m_TypeCode = GetTypeCode(m_OrType);

			// A reference type would otherwise start as null. The new() constraint guarantees the
			// parameterless constructor that Activator.CreateInstance needs, so a fresh param
			// always holds an instance. Value types keep default(TYPE), for example 0 or a zeroed
			// Vector3.
			if(!m_OrType.IsValueType)
			{
				m_Value = (TYPE)System.Activator.CreateInstance(m_OrType);
			}
		}

		public eEffectAnimTypeCode GetTypeCode (){return m_TypeCode; }
		public System.Type GetOrType(){return m_OrType;}

		/// <summary>
		/// Both overloads ignore their indexes and read or replace the single value. SetValue's
		/// cast throws InvalidCastException when value is not a TYPE. It throws
		/// NullReferenceException for null when TYPE is a value type.
		/// </summary>
		public object GetValue(int tgtIdx){return m_Value;}
		public void SetValue(int tgtIdx, object value){m_Value = (TYPE)value;}

		public object GetValue(int arrayIdx, int tgtIdx){return m_Value;}
		public void SetValue(int arrayIdx, int tgtIdx, object value){m_Value = (TYPE)value;}

		/// <summary>
		/// A single value reports itself as a one-element array of fixed size, and resizing is
		/// refused.
		/// </summary>
		public bool IsArray(){return false;}

		public int GetArraySize(){return 1;}

		public bool ChangeArraySize(int size){return false;}


		/// <summary>
		/// An enum is detected because its direct base type is System.Enum, so
		/// EffectRule_Example.ePropertyID yields Enum. Every other type, such as Color or Float4,
		/// is looked up by EffectHelper.
		/// </summary>
		private static eEffectAnimTypeCode GetTypeCode(System.Type type)
		{

			if( type.BaseType == typeof(System.Enum)  )
			{
				return eEffectAnimTypeCode.Enum;
			}

			return EffectHelper.GetTypeCodeFromType(type);
		}

	}


	/// <summary>
	/// Each subclass only fixes TYPE. The _Byte variant wraps sbyte and the _Ubyte variant wraps
	/// byte.
	/// </summary>
	[System.Serializable] public class EffectRuleParam_Bool				:EffectRuleParam<bool>{}
	[System.Serializable] public class EffectRuleParam_Byte				:EffectRuleParam<sbyte>{}
	[System.Serializable] public class EffectRuleParam_Ubyte			:EffectRuleParam<byte>{}
	[System.Serializable] public class EffectRuleParam_Short			:EffectRuleParam<short>{}
	[System.Serializable] public class EffectRuleParam_Ushort			:EffectRuleParam<ushort>{}
	[System.Serializable] public class EffectRuleParam_Int				:EffectRuleParam<int>{}
	[System.Serializable] public class EffectRuleParam_Uint			:EffectRuleParam<uint>{}
	[System.Serializable] public class EffectRuleParam_Long				:EffectRuleParam<long>{}
	[System.Serializable] public class EffectRuleParam_Ulong			:EffectRuleParam<ulong>{}
	[System.Serializable] public class EffectRuleParam_Float			:EffectRuleParam<float>{}
	[System.Serializable] public class EffectRuleParam_Double			:EffectRuleParam<double>{}
	[System.Serializable] public class EffectRuleParam_Vector2			:EffectRuleParam<Vector2>{}
	[System.Serializable] public class EffectRuleParam_Vector3			:EffectRuleParam<Vector3>{}
	[System.Serializable] public class EffectRuleParam_Vector4			:EffectRuleParam<Vector4>{}
	[System.Serializable] public class EffectRuleParam_Color			:EffectRuleParam<Color>{}

	/// <summary>
	/// The same pattern for the project's own element types, which also meet the new() constraint.
	/// </summary>
	[System.Serializable] public class EffectRuleParam_S32				:EffectRuleParam<s32>{}
	[System.Serializable] public class EffectRuleParam_F32				:EffectRuleParam<f32>{}
	[System.Serializable] public class EffectRuleParam_Float2			:EffectRuleParam<Float2>{}
	[System.Serializable] public class EffectRuleParam_Float3			:EffectRuleParam<Float3>{}
	[System.Serializable] public class EffectRuleParam_Float4			:EffectRuleParam<Float4>{}
	[System.Serializable] public class EffectRuleParam_RGBA				:EffectRuleParam<RGBA>{}
	[System.Serializable] public class EffectRuleParam_RangePareFloat	:EffectRuleParam<RangePareFloat>{}
	[System.Serializable] public class EffectRuleParam_RangePareInt		:EffectRuleParam<RangePareInt>{}
	[System.Serializable] public class EffectRuleParam_RangePareVector2	:EffectRuleParam<RangePareVector2>{}
	[System.Serializable] public class EffectRuleParam_RangePareVector3	:EffectRuleParam<RangePareVector3>{}
	[System.Serializable] public class EffectRuleParam_RangePareVector4	:EffectRuleParam<RangePareVector4>{}
	[System.Serializable] public class EffectRuleParam_RangePareColor	:EffectRuleParam<RangePareColor>{}
	[System.Serializable] public class EffectRuleParam_RangeValueInt	:EffectRuleParam<RangeValueInt>{}
	[System.Serializable] public class EffectRuleParam_RangeValueFloat	:EffectRuleParam<RangeValueFloat>{}
	[System.Serializable] public class EffectRuleParam_RangeValueVector2:EffectRuleParam<RangeValueVector2>{}
	[System.Serializable] public class EffectRuleParam_RangeValueVector3:EffectRuleParam<RangeValueVector3>{}
	[System.Serializable] public class EffectRuleParam_RangeValueVector4:EffectRuleParam<RangeValueVector4>{}
	[System.Serializable] public class EffectRuleParam_RangeValueColor	:EffectRuleParam<RangeValueColor>{}


	/// <summary>
	/// Array form of EffectRuleParam. The type code describes the element type TYPE, not the array,
	/// and values are read and written per element.
	/// </summary>
	[System.Serializable]
	public class EffectRuleArrayParam<TYPE> :EffectRuleParamBase where TYPE : new()
	{
		private eEffectAnimTypeCode m_TypeCode;
		private System.Type m_OrType;

		/// <summary>
		/// Must be assigned before any accessor is used, or the accessors throw
		/// NullReferenceException.
		/// </summary>
		public TYPE[] m_Value;

		public EffectRuleArrayParam()
		{
			// Unlike EffectRuleParam, this constructor creates no value, even for reference types.
			m_OrType = typeof(TYPE);
			m_TypeCode = GetTypeCode(m_OrType);
		}

		public eEffectAnimTypeCode GetTypeCode (){return m_TypeCode; }
		public System.Type GetOrType(){return m_OrType;}

		/// <summary>
		/// The single-index overloads always address element 0, so the array needs at least one
		/// element.
		/// </summary>
		public object GetValue(int tgtIdx){ return m_Value[0]; }
		public void SetValue(int tgtIdx, object value){m_Value[0] = (TYPE)value;}

		/// <summary>
		/// arrayIdx indexes m_Value directly and tgtIdx is ignored. An index outside 0 to Length-1
		/// throws IndexOutOfRangeException.
		/// </summary>
		public object GetValue(int arrayIdx, int tgtIdx){return m_Value[arrayIdx];}
		public void SetValue(int arrayIdx, int tgtIdx, object value){m_Value[arrayIdx] = (TYPE)value;}

		public bool IsArray(){return false;}

		public int GetArraySize(){return 1;}

		public bool ChangeArraySize(int size){return false;}


		/// <summary>
		/// The same enum check as EffectRuleParam.GetTypeCode, applied to the element type.
		/// </summary>
		private static eEffectAnimTypeCode GetTypeCode(System.Type type)
		{

			if( type.BaseType == typeof(System.Enum)  )
			{
				return eEffectAnimTypeCode.Enum;
			}

			return EffectHelper.GetTypeCodeFromType(type);
		}

	}
		

	/// <summary>
	/// Array counterparts of the single-value subclasses, with the same sbyte and byte mapping for
	/// _Byte and _Ubyte.
	/// </summary>
	[System.Serializable] public class EffectRuleArrayParam_Bool			:EffectRuleArrayParam<bool>{}
	[System.Serializable] public class EffectRuleArrayParam_Byte			:EffectRuleArrayParam<sbyte>{}
	[System.Serializable] public class EffectRuleArrayParam_Ubyte			:EffectRuleArrayParam<byte>{}
	[System.Serializable] public class EffectRuleArrayParam_Short			:EffectRuleArrayParam<short>{}
	[System.Serializable] public class EffectRuleArrayParam_Ushort			:EffectRuleArrayParam<ushort>{}
	[System.Serializable] public class EffectRuleArrayParam_Int				:EffectRuleArrayParam<int>{}
	[System.Serializable] public class EffectRuleArrayParam_Uint			:EffectRuleArrayParam<uint>{}
	[System.Serializable] public class EffectRuleArrayParam_Long			:EffectRuleArrayParam<long>{}
	[System.Serializable] public class EffectRuleArrayParam_Ulong			:EffectRuleArrayParam<ulong>{}
	[System.Serializable] public class EffectRuleArrayParam_Float			:EffectRuleArrayParam<float>{}
	[System.Serializable] public class EffectRuleArrayParam_Double			:EffectRuleArrayParam<double>{}
	[System.Serializable] public class EffectRuleArrayParam_Vector2			:EffectRuleArrayParam<Vector2>{}
	[System.Serializable] public class EffectRuleArrayParam_Vector3			:EffectRuleArrayParam<Vector3>{}
	[System.Serializable] public class EffectRuleArrayParam_Vector4			:EffectRuleArrayParam<Vector4>{}
	[System.Serializable] public class EffectRuleArrayParam_Color			:EffectRuleArrayParam<Color>{}

	[System.Serializable] public class EffectRuleArrayParam_S32				:EffectRuleArrayParam<s32>{}
	[System.Serializable] public class EffectRuleArrayParam_F32				:EffectRuleArrayParam<f32>{}
	[System.Serializable] public class EffectRuleArrayParam_Float2			:EffectRuleArrayParam<Float2>{}
	[System.Serializable] public class EffectRuleArrayParam_Float3			:EffectRuleArrayParam<Float3>{}
	[System.Serializable] public class EffectRuleArrayParam_Float4			:EffectRuleArrayParam<Float4>{}
	[System.Serializable] public class EffectRuleArrayParam_RGBA			:EffectRuleArrayParam<RGBA>{}
	[System.Serializable] public class EffectRuleArrayParam_RangePareFloat	:EffectRuleArrayParam<RangePareFloat>{}
	[System.Serializable] public class EffectRuleArrayParam_RangePareInt	:EffectRuleArrayParam<RangePareInt>{}
	[System.Serializable] public class EffectRuleArrayParam_RangePareVector2:EffectRuleArrayParam<RangePareVector2>{}
	[System.Serializable] public class EffectRuleArrayParam_RangePareVector3:EffectRuleArrayParam<RangePareVector3>{}
	[System.Serializable] public class EffectRuleArrayParam_RangePareVector4:EffectRuleArrayParam<RangePareVector4>{}
	[System.Serializable] public class EffectRuleArrayParam_RangePareColor	:EffectRuleArrayParam<RangePareColor>{}
	[System.Serializable] public class EffectRuleArrayParam_RangeValueInt	:EffectRuleArrayParam<RangeValueInt>{}
	[System.Serializable] public class EffectRuleArrayParam_RangeValueFloat	:EffectRuleArrayParam<RangeValueFloat>{}
	[System.Serializable] public class EffectRuleArrayParam_RangeValueVector2:EffectRuleArrayParam<RangeValueVector2>{}
	[System.Serializable] public class EffectRuleArrayParam_RangeValueVector3:EffectRuleArrayParam<RangeValueVector3>{}
	[System.Serializable] public class EffectRuleArrayParam_RangeValueVector4:EffectRuleArrayParam<RangeValueVector4>{}
	[System.Serializable] public class EffectRuleArrayParam_RangeValueColor	:EffectRuleArrayParam<RangeValueColor>{}

}
