/*
 * Serializable row pairing an emotion ID with an effect ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVEmotionListDB_Param
	{
		public string m_EmotionID;
		public string m_EffectID;
	}
}
