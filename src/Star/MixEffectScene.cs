/*
 * Plays the result effect over a character illustration. Prepare starts loading the picture, and
 * Update moves the step to Ready once the handle is available. Play starts a timer that Update
 * advances every frame. An Effect play counts as finished after EFFECT_SEC, while a Loop play
 * never reports completion. Suspend releases the picture and returns to None.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 強化, 進化の結果演出. キャラ絵を読んでから演出を流し, 終わったらループ表示にする.
	/// </summary>
	public class MixEffectScene : MonoBehaviour
	{
		public enum eAnimType
		{
			Effect,
			Loop,
		}

		private enum eStep
		{
			None,
			Prepare,
			Ready,
			Play,
		}

		/// <summary>
		/// 演出(Effect)の長さ.
		/// </summary>
		private const float EFFECT_SEC = 2f;

		private eStep m_Step = eStep.None;

		private eAnimType m_AnimType;

		private float m_PlayTime;

		private SpriteHandler m_SpriteHndl;

		public void Prepare(int charaID)
		{
			m_SpriteHndl = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncCharaIllustChara(charaID);
			m_Step = eStep.Prepare;
		}

		public bool IsPrepareError()
		{
			return m_Step == eStep.Prepare && m_SpriteHndl.Hndl != null && m_SpriteHndl.Hndl.IsError;
		}

		public bool IsCompletePrepare()
		{
			// True in both Ready and Play.
			return m_Step != eStep.None && m_Step != eStep.Prepare;
		}

		public void Play(eAnimType animType)
		{
			m_AnimType = animType;
			m_PlayTime = 0f;
			m_Step = eStep.Play;
		}

		public bool IsCompletePlay()
		{
			return m_Step == eStep.Play && m_AnimType == eAnimType.Effect && m_PlayTime >= EFFECT_SEC;
		}

		/// <summary>
		/// 演出を最後まで飛ばす.
		/// </summary>
		public void OnSkip()
		{
			// Has an effect only while an Effect play is running; the next IsCompletePlay then
			// returns true.
			m_PlayTime = EFFECT_SEC;
		}

		/// <summary>
		/// 表示をやめてキャラ絵を手放す.
		/// </summary>
		public void Suspend()
		{
			if (m_SpriteHndl != null)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHndl);
				m_SpriteHndl = null;
			}
			m_Step = eStep.None;
		}

		private void Update()
		{
			switch (m_Step)
			{
				case eStep.Prepare:
					if (m_SpriteHndl.IsAvailable())
					{
						m_Step = eStep.Ready;
					}
					break;
				case eStep.Play:
					m_PlayTime += Time.deltaTime;
					break;
			}
		}
	}
}
