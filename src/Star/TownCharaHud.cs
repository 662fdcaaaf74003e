/*
 * Drives a speech bubble through one show cycle. Awake caches the child Animation and its clips.
 * SetMessageID then fills the child Text from the tweet table of the character's named type,
 * requests a voice if a cue is given, and starts clip 0. Update moves m_Step from 0 to 4: it waits
 * for clip 0, then waits for the voice to end plus half a second (or four seconds with no voice),
 * plays clip 1, and waits for that clip to finish. IsPlaying turns false only at step 4.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	//吹き出しの制御
	public class TownCharaHud : MonoBehaviour
	{
		/// <summary>
		/// -1 means no voice is tracked for this bubble; SetMessageID and CancelPlay both reset it
		/// to that value.
		/// </summary>
		int m_VoicePlayID = 0;
		int m_Step = 0;
		float m_TimeUp = 0.0f;
		AnimationState[] m_AnimeTable = null;
		Animation m_PlayAnime;
		//----------------------------------
		private void Awake()
		{
			SetUpBaseComponent();
		}
		//アニメーション再生
		public void PlayMotion(int findex)
		{
			// findex is a position in m_AnimeTable, which holds the clips in the order the
			// Animation enumerates them.
			m_PlayAnime.Play(m_AnimeTable[findex].name);
		}
		//メッセージIDの話声
		public void SetMessageID(int fmessageid, int fcharaid)
		{
			eCharaNamedType charatype;
			TweetListDB tDB = null;
			DatabaseManager dbmng = GameSystem.Inst.DbMng;
			charatype = (eCharaNamedType)CharacterListDB_Ext.GetParam(dbmng.CharaListDB, fcharaid).m_NamedType;
			tDB = GameSystem.Inst.DbMng.GetTweetListDB(charatype);
			TweetListDB_Param param = TweetListDB_Ext.GetParam(tDB, fmessageid);
			Text text = this.gameObject.GetComponentInChildren<Text>();
			if (text != null)
			{
				text.text = param.m_Text;
			}
			m_VoicePlayID = -1;
			// Only cue names longer than one character start a voice; otherwise Update uses the
			// four-second timer instead.
			if (param.m_VoiceCueName != null && param.m_VoiceCueName.Length > 1)
			{
				m_VoicePlayID = GameSystem.Inst.VoiceCtrl.Request(charatype, param.m_VoiceCueName, true);
			}
			PlayMotion(0);
		}
		//初期設定
		void SetUpBaseComponent()
		{
			m_PlayAnime = this.gameObject.GetComponentInChildren<Animation>();
			m_AnimeTable = new AnimationState[m_PlayAnime.GetClipCount()];
			int indexs = 0;
			foreach (AnimationState state in m_PlayAnime)
			{
				m_AnimeTable[indexs] = state;
				indexs++;
			}
			m_Step = 0;
		}
		//再生をやめするなら、呼ぶ
		public void CancelPlay()
		{
			if (m_VoicePlayID != -1)
			{
				GameSystem.Inst.VoiceCtrl.StopRequest(m_VoicePlayID);
				m_VoicePlayID = -1;
			}
			// A large value makes the no-voice four-second wait and the step-2 half-second wait
			// both end on the next Update.
			m_TimeUp = 1000.0f;
		}
		public void Update()
		{
			switch (m_Step)
			{
				case 0:
					if (!m_PlayAnime.isPlaying)
					{
						m_Step = 1;
					}
					break;
				case 1:
					if (m_VoicePlayID != -1)
					{
						if (!GameSystem.Inst.VoiceCtrl.IsPlaying(m_VoicePlayID))
						{
							m_TimeUp = 0.0f;
							m_Step = 2;
						}
					}else
					{
						m_TimeUp += Time.deltaTime;
						if (m_TimeUp >= 4.0f)
						{
							m_Step = 3;
							PlayMotion(1);
						}
					}
					break;
				case 2:
					m_TimeUp += Time.deltaTime;
					if (m_TimeUp >= 0.5f)
					{
						PlayMotion(1);
						m_Step = 3;
					}
					break;
				case 3:
					if (!m_PlayAnime.isPlaying)
					{
						m_Step = 4;
					}
					break;
			}
		}
		//終わってたら
		public bool IsPlaying()
		{
			return m_Step != 4;
		}
		public void Destroy()
		{

		}
	}
}
