/*
 * Defines the default property interface for effect rules: zero properties, null values and names,
 * Invalid type codes and no parameter objects. Subclasses override only what they expose.
 */
using UnityEngine;

namespace Galvitia
{
	/**
	 * @class EffectRuleBase
	 * @brief エフェクトルール用のインターフェース
	 */
	[System.Serializable]
	public class EffectRuleBase
	{
		public virtual int GetPropertyNum(){ return 0; }
		public virtual int GetArrayNum(int propertyIdx){ return 0; }

		public virtual object GetValue(int propertyIdx,int arrayIdx){ return null; }
		public virtual void SetValue(int propertyIdx,int arrayIdx, int tgtIdx, object value){ }

		public virtual eEffectAnimTypeCode GetTypeCode (int propertyIdx){ return eEffectAnimTypeCode.Invalid; }
		public virtual string GetPropertyName (int propertyIdx){ return null; }

		public virtual EffectRuleParamBase GetParamBase(int propertyIdx){return null;}
	}
}
