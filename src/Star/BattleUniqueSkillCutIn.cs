/*
 * Plays a looping background effect under this object. Play stops any previous effect first, so
 * only one handle is ever kept, and Stop returns it to the effect cache.
 */
using UnityEngine;

namespace Star
{
	// 合体攻撃・ユニークスキル発動時の背景カットイン.
	public class BattleUniqueSkillCutIn : MonoBehaviour
	{
		private const string EFFECT_ID = "ef_btl_uniqueskill_cutin";

		private EffectHandler m_EffectHndl;

		public void Play()
		{
			Stop();
			m_EffectHndl = EffectManager.Inst.PlayUnManaged(EFFECT_ID, Vector3.zero, Quaternion.identity, transform, true, WrapMode.Loop);
		}

		public void Stop()
		{
			if (m_EffectHndl != null)
			{
				EffectManager.Inst.DestroyToCache(m_EffectHndl);
				m_EffectHndl = null;
			}
		}
	}
}
