/*
 * Shows how a rule exposes its parameters. Through GetParamBase, each ePropertyID value maps to
 * one EffectRuleParam field, and GetPropertyNum reports the count as the value of Max. Only these
 * two members are overridden, so GetValue, SetValue, GetTypeCode and GetPropertyName keep the
 * EffectRuleBase defaults.
 */
using UnityEngine;

namespace Galvitia
{
	/**
	 * @class EffectRule_Example
	 * @breaf エフェクトのルールを記述するためのサンプルクラス
	 */
	[System.Serializable]
	public class EffectRule_Example :EffectRuleBase
	{
		/**
		 * @enum ePropertyID
		 */
		public enum ePropertyID
		{
			/// <summary>
			/// The position of each entry is the propertyIdx that GetParamBase switches on. Max
			/// must stay last so that it equals the entry count, which is 10 here.
			/// </summary>
			TestParam_Int,
			TestParam_Float,
			TestParam_S32,
			TestParam_F32,
			TestParam_Vector4,
			TestParam_Float4,
			TestParam_RGBA,
			TestParam_RangePareVector4,
			TestParam_RangeValueVector4,
			TestParam_TestPropertyID,
			//-
			Max,
		}

		/// <summary>
		/// Every field is created at its declaration, so GetParamBase returns a non-null object for
		/// each listed ID. The second attribute argument repeats the field's own name.
		/// </summary>
		[EffectRuleFieldAttribute("TestParam_Int","m_TestParam_Int")]
		private EffectRuleParam_Int m_TestParam_Int = new EffectRuleParam_Int();
	
		[EffectRuleFieldAttribute("Check/TestParam_Float","m_TestParam_Float")]
		private EffectRuleParam_Float m_TestParam_Float = new EffectRuleParam_Float();

		[EffectRuleFieldAttribute("Check/TestParam_S32","m_TestParam_S32")]
		private EffectRuleParam_S32 m_TestParam_S32 = new EffectRuleParam_S32();

		[EffectRuleFieldAttribute("Check/TestParam_F32","m_TestParam_F32")]
		private EffectRuleParam_F32 m_TestParam_F32 = new EffectRuleParam_F32();

		[EffectRuleFieldAttribute("Check/Test/TestParam_Vector4","m_TestParam_Vector4")]
		private EffectRuleParam_Vector4 m_TestParam_Vector4 = new EffectRuleParam_Vector4();

		[EffectRuleFieldAttribute("Check/Test/TestParam_Float4","m_TestParam_Float4")]
		private EffectRuleParam_Float4 m_TestParam_Float4 = new EffectRuleParam_Float4();

		[EffectRuleFieldAttribute("Check/Test/TestParam_RGBA","m_TestParam_RGBA")]
		private EffectRuleParam_RGBA m_TestParam_RGBA = new EffectRuleParam_RGBA();

		[EffectRuleFieldAttribute("Check/Test/TestParam_RangePareVector4","m_TestParam_RangePareVector4")]
		private EffectRuleParam_RangePareVector4 m_TestParam_RangePareVector4 = new EffectRuleParam_RangePareVector4();

		[EffectRuleFieldAttribute("TestParam_RangeValueVector4","m_TestParam_RangeValueVector4")]
		private EffectRuleParam_RangeValueVector4 m_TestParam_RangeValueVector4 = new EffectRuleParam_RangeValueVector4();

		/// <summary>
		/// This nested closed subclass lets the rule hold its own enum. EffectRuleParam's base-type
		/// check gives it the Enum type code, and its value starts at TestParam_Int, the enum's
		/// zero value.
		/// </summary>
		[System.Serializable]
		public class EffectRuleParam_TestPropertyID :EffectRuleParam<EffectRule_Example.ePropertyID>{}

		[EffectRuleFieldAttribute("TestParam_TestPropertyID","m_TestParam_TestPropertyID")]
		private EffectRuleParam_TestPropertyID m_TestParam_TestPropertyID = new EffectRuleParam_TestPropertyID();




		public override int GetPropertyNum(){ return (int)EffectRule_Example.ePropertyID.Max; }

		public override EffectRuleParamBase GetParamBase(int propertyIdx)
		{
			// propertyIdx is cast without a range check. A value with no case, such as 10 (Max) or
			// -1, falls through to null, while 6 returns m_TestParam_RGBA.
			switch (( ePropertyID )propertyIdx )
			{
			case ePropertyID.TestParam_Int:	return m_TestParam_Int;
			case ePropertyID.TestParam_Float:	return m_TestParam_Float;
			case ePropertyID.TestParam_S32:	return m_TestParam_S32;
			case ePropertyID.TestParam_F32:	return m_TestParam_F32;
			case ePropertyID.TestParam_Vector4:	return m_TestParam_Vector4;
			case ePropertyID.TestParam_Float4:	return m_TestParam_Float4;
			case ePropertyID.TestParam_RGBA:	return m_TestParam_RGBA;
			case ePropertyID.TestParam_RangePareVector4:	return m_TestParam_RangePareVector4;
			case ePropertyID.TestParam_RangeValueVector4:	return m_TestParam_RangeValueVector4;
			case ePropertyID.TestParam_TestPropertyID:	return m_TestParam_TestPropertyID;
			}

			return null;
		}

		void Update()
		{
		}

	}
}
