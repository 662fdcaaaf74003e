/*
 * Drives the caster's animation during a unique-skill scene. Setup adds one animation controller
 * for each model part that has a clip, Play starts each controller on its first clip, and
 * IsPlaying, GetPlayingSec and GetMaxSec let the caller time the scene. Destroy removes the whole
 * object along with its controllers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// ユニークスキルシーン中の発動者のアニメ. 部位ごとのクリップを発動者のモデルに当てて再生する.
	public class BattleUniqueSkillOwnerControllHandler : MonoBehaviour
	{
		private List<GalvitiaAnimCtrl> m_AnimCtrls = new List<GalvitiaAnimCtrl>();

		// clipHolders は発動者のモデル部位順.
		public void Setup(CharacterHandler owner, List<GalvitiaAnimClipHolder> clipHolders)
		{
			CharacterAnim.ModelSet[] modelSets = owner.CharaAnim.ModelSets;
			// Pairs clip holders and model sets by index and stops at the shorter list; a null on
			// either side skips that part.
			for (int i = 0; i < clipHolders.Count && modelSets != null && i < modelSets.Length; i++)
			{
				if (clipHolders[i] == null || modelSets[i] == null)
				{
					continue;
				}
				GalvitiaAnimCtrl ctrl = gameObject.AddComponent<GalvitiaAnimCtrl>();
				ctrl.Open();
				ctrl.AddClip(modelSets[i].m_MsbHndl, clipHolders[i]);
				ctrl.Close();
				m_AnimCtrls.Add(ctrl);
			}
		}

		public void Destroy()
		{
			m_AnimCtrls.Clear();
			Object.Destroy(gameObject);
		}

		public void Play()
		{
			for (int i = 0; i < m_AnimCtrls.Count; i++)
			{
				if (m_AnimCtrls[i].m_ReferenceAnimHandlerList.Count > 0)
				{
					// ClampForever holds the last frame instead of looping.
					m_AnimCtrls[i].Play(m_AnimCtrls[i].m_ReferenceAnimHandlerList[0].m_ClipName, 0f, WrapMode.ClampForever);
				}
			}
		}

		public void Pause()
		{
			for (int i = 0; i < m_AnimCtrls.Count; i++)
			{
				m_AnimCtrls[i].Pause();
			}
		}

		public bool IsPlaying()
		{
			for (int i = 0; i < m_AnimCtrls.Count; i++)
			{
				// The scene counts as playing when at least one part is in the Play state and
				// short of normalized time 1.
				if (m_AnimCtrls[i].GetPlayState() == GalvitiaAnimCtrl.ePlayState.ePlayState_Play && m_AnimCtrls[i].m_NormalizedPlayTime < 1f)
				{
					return true;
				}
			}
			return false;
		}

		public float GetPlayingSec()
		{
			// Uses the first part's time as the scene clock, and returns 0 when there are no
			// parts.
			return m_AnimCtrls.Count > 0 ? m_AnimCtrls[0].m_AnimationPlayTime : 0f;
		}

		public float GetMaxSec()
		{
			float max = 0f;
			for (int i = 0; i < m_AnimCtrls.Count; i++)
			{
				for (int j = 0; j < m_AnimCtrls[i].m_ReferenceAnimHandlerList.Count; j++)
				{
					max = Mathf.Max(max, m_AnimCtrls[i].m_ReferenceAnimHandlerList[j].m_AnimationTime);
				}
			}
			return max;
		}
	}
}
