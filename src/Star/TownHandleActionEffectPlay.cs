/*
 * Handle action asking a town object to play an effect number at an offset position, with a given
 * size.
 */
using UnityEngine;

namespace Star
{
	public class TownHandleActionEffectPlay : ITownHandleAction
	{
		public int m_EffectNo;
		public Vector3 m_OffsetPos;
		public Vector3 m_Size;

		public TownHandleActionEffectPlay(int feffectno, Vector3 foffset, Vector3 fsize)
		{
			m_Type = eTownEventAct.PlayEffect;
			m_EffectNo = feffectno;
			m_OffsetPos = foffset;
			m_Size = fsize;
		}
	}
}
