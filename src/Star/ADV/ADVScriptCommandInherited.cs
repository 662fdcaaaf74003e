/*
 * Turns each ADV script command into calls on the ADVPlayer given to Setup, mostly through its
 * stand picture, effect, background, sprite and sound managers, with BGM going to the global
 * GameSystem sound manager. The commands keep no state besides the player reference, so once Setup
 * has run they can be called in any order. Where a command looks up a character's stand picture
 * and finds none, it returns without doing anything.
 */
using UnityEngine;

namespace Star.ADV
{
	/// <summary>
	/// ADVスクリプトのコマンド群. ScriptPlayerがコマンド名と引数の型でメソッドを探して呼ぶ.
	/// 位置は eADVStandPosition, 曲線は eADVCurveType の番号, 時間は秒.
	/// </summary>
	public class ADVScriptCommandInherited
	{
		/// <summary>
		/// Set only by Setup; every command dereferences it, so calling one before Setup throws a
		/// NullReferenceException.
		/// </summary>
		private ADVPlayer m_Player;

		public void Setup(ADVPlayer player)
		{
			m_Player = player;
		}

		//---------------------------------------------
		// 会話

		public void CharaTalk(uint textID, string advCharaID)
		{
			ADVTextDB_Param text = m_Player.GetText(textID);
			// A voice label that is empty or "-1" means the line has no voice, so only the text is
			// shown.
			if (!string.IsNullOrEmpty(text.m_voiceLabel) && text.m_voiceLabel != "-1")
			{
				m_Player.PlayVoice(advCharaID, text.m_voiceLabel);
			}
			m_Player.Talk(advCharaID, text.m_text);
		}

		public void CharaTalk(uint textID, string advCharaID, string emotionID)
		{
			// The emotion is started first, then the plain overload plays the voice and shows the
			// text.
			m_Player.PlayEmotion(advCharaID, emotionID, eADVEmotionPosition.CharaFace);
			CharaTalk(textID, advCharaID);
		}

		public void TalkWindowOpen()
		{
			m_Player.OpenTalk();
		}

		public void TalkWindowClose()
		{
			m_Player.CloseTalk();
		}

		//---------------------------------------------
		// 背景・CG

		public void BGVisible(uint id, string fileName)
		{
			m_Player.BackGroundManager.Visible(id, fileName);
		}

		public void SpriteVisible(int instId, string fileName)
		{
			// The int id is cast to uint, so a negative instId wraps to a large unsigned value.
			m_Player.SpriteManager.EnableRender((uint)instId, true);
		}

		public void SpriteHide(int instId)
		{
			m_Player.SpriteManager.EnableRender((uint)instId, false);
		}

		//---------------------------------------------
		// 立ち絵

		public void CharaIn(string advCharaID, int standPos)
		{
			CharaInFade(advCharaID, standPos, 0f);
		}

		public void CharaInFade(string advCharaID, int standPos, float sec)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(advCharaID);
			if (pic == null)
			{
				return;
			}
			// Null resets the picture to pose key "0" before it is placed, so a pose left over
			// from an earlier appearance is not kept.
			pic.ApplyPose(null);
			// Passes 0 where CharaMove passes its time, so the character is set at standPos
			// instead of moving there; SetCharaEnableRender then receives sec as the fade time.
			m_Player.StandPicManager.SetChara(advCharaID, (eADVStandPosition)standPos, 0f, 0f, eADVCurveType.Linear);
			m_Player.StandPicManager.SetCharaEnableRender(advCharaID, true, sec);
		}

		public void CharaOut(string advCharaID)
		{
			CharaOutFade(advCharaID, 0f);
		}

		public void CharaOutFade(string advCharaID, float sec)
		{
			m_Player.StandPicManager.SetCharaEnableRender(advCharaID, false, sec);
		}

		public void CharaOutAll()
		{
			m_Player.StandPicManager.HideAllChara();
		}

		public void CharaMove(string advCharaID, int standPos, float sec, int curveType)
		{
			// standPos and curveType are cast without a range check, so any int becomes an enum
			// value even when no member matches.
			m_Player.StandPicManager.SetChara(advCharaID, (eADVStandPosition)standPos, 0f, sec, (eADVCurveType)curveType);
		}

		public void CharaPose(string advCharaID, string poseName)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(advCharaID);
			if (pic != null)
			{
				pic.ApplyPose(poseName);
			}
		}

		public void CharaFace(string advCharaID, string faceName)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(advCharaID);
			if (pic != null)
			{
				pic.ApplyFace(faceName);
			}
		}

		public void CharaEmotion(string advCharaID, string emotionID)
		{
			m_Player.PlayEmotion(advCharaID, emotionID, eADVEmotionPosition.CharaFace);
		}

		public void CharaMotion(string advCharaID)
		{
			ADVStandPic pic = m_Player.StandPicManager.GetStandPic(advCharaID);
			if (pic != null)
			{
				pic.PlayMotion();
			}
		}

		public void CharaShake(string advCharaID, float radius, float cycle, float time)
		{
			m_Player.ShakeChara(advCharaID, radius, cycle, time);
		}

		//---------------------------------------------
		// 画面

		public void FadeIn(float sec)
		{
			// FadeIn and FadeOut share one Fade call: transparent black clears the screen, and
			// opaque black covers it.
			m_Player.Fade(new Color(0f, 0f, 0f, 0f), sec);
		}

		public void FadeOut(float sec)
		{
			m_Player.Fade(Color.black, sec);
		}

		public void Shake(float radius, float cycle, float time)
		{
			m_Player.ShakeAll(radius, cycle, time);
		}

		public void Effect(string effectID)
		{
			// Screen effects play at the origin with no rotation; EffectChara uses the character's
			// face emotion position instead.
			m_Player.ADVEffectManager.PlayScreen(effectID, Vector3.zero, Quaternion.identity);
		}

		public void EffectChara(string effectID, string advCharaID)
		{
			m_Player.ADVEffectManager.Play(effectID, m_Player.StandPicManager.GetCharaEmoPosition(advCharaID, eADVEmotionPosition.CharaFace), Quaternion.identity);
		}

		//---------------------------------------------
		// 音

		public void PlayBGM(string cueName)
		{
			// The cue sheet is named by the enum member's ToString, while SE and voice go through
			// the player's own managers.
			GameSystem.Inst.SoundMng.PlayBGM(eSoundCueSheetDB.BGM_adv.ToString(), cueName);
		}

		public void StopBGM()
		{
			GameSystem.Inst.SoundMng.StopBGM();
		}

		public void PlaySE(string cueName)
		{
			m_Player.SoundManager.PlaySE(cueName);
		}

		public void PlayVOICE(string advCharaID, string cueName)
		{
			m_Player.PlayVoice(advCharaID, cueName);
		}

		//---------------------------------------------
		// 進行

		public void Wait(float sec)
		{
			m_Player.Wait(sec);
		}

		public void Goto(int scriptID)
		{
			m_Player.Goto(scriptID);
		}
	}
}
