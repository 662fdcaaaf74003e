/*
 * Tracks the sound effects and voices played during ADV playback on top of the global
 * SoundManager. Prepare loads the BGM_adv and ADV cue sheets, voice cue sheets are loaded per
 * character on demand, and each play call keeps its SoundHandler in a list. Update must run
 * regularly to release handlers whose sound has ended, because IsPlayingSE and IsPlayingVOICE only
 * check list length. UnloadCueSheet releases the tracked handlers and the cue sheets this object
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.ADV
{
	public class ADVSoundManager
	{
		private ADVPlayer m_Player = null;

		private List<SoundHandler> m_VOICEList = new List<SoundHandler>();
		private List<SoundHandler> m_SEList = new List<SoundHandler>();
		private List<string> m_LoadedVOICECueSheetList = new List<string>();
		private List<eSoundCueSheetDB> m_LoadedCueSheetList = new List<eSoundCueSheetDB>();

		public void Prepare(ADVPlayer player)
		{
			GameSystem.Inst.VoiceCtrl.Release();

			m_Player = player;
			bool success = GameSystem.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.BGM_adv);
			if (success)
			{
				// Only cue sheets whose load call succeeded are recorded, so PlaySE and
				// UnloadCueSheet see just those.
				m_LoadedCueSheetList.Add(eSoundCueSheetDB.BGM_adv);
			}

			success = GameSystem.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.ADV);
			if (success)
			{
				m_LoadedCueSheetList.Add(eSoundCueSheetDB.ADV);
			}
		}

		public bool IsDonePrepare()
		{
			// This checks the global loading state, so a cue sheet loading for another caller also
			// keeps this false.
			if (GameSystem.Inst.SoundMng.IsLoadingCueSheets())
			{
				return false;
			}

			return true;
		}

		public void Update()
		{
			SoundManager soundMng = GameSystem.Inst.SoundMng;
			List<SoundHandler> removeList = new List<SoundHandler>();
			// 再生終了してるやつは削る
			for (int i = 0; i < m_SEList.Count; i++)
			{
				if (!m_SEList[i].IsPlaying(false))
				{
					soundMng.RemoveHndl(m_SEList[i], true);
					removeList.Add(m_SEList[i]);
				}
			}

			// Removal happens after the scan so the indices in the loop above stay valid.
			while (removeList.Count > 0)
			{
				m_SEList.Remove(removeList[0]);
				removeList.RemoveAt(0);
			}
			removeList.Clear();

			// 再生終了してるやつは削る
			for (int i = 0; i < m_VOICEList.Count; i++)
			{
				if (!m_VOICEList[i].IsPlaying(false))
				{
					soundMng.RemoveHndl(m_VOICEList[i], true);
					removeList.Add(m_VOICEList[i]);
				}
			}

			while (removeList.Count > 0)
			{
				m_VOICEList.Remove(removeList[0]);
				removeList.RemoveAt(0);
			}
		}

		public void UnloadCueSheet()
		{
			SoundManager soundMng = GameSystem.Inst.SoundMng;

			for (int i = 0; i < m_SEList.Count; i++)
			{
				soundMng.RemoveHndl(m_SEList[i], true);
			}
			m_SEList.Clear();

			for (int i = 0; i < m_VOICEList.Count; i++)
			{
				soundMng.RemoveHndl(m_VOICEList[i], true);
			}
			m_VOICEList.Clear();

			soundMng.UnloadCueSheet(eSoundCueSheetDB.BGM_adv);
			for (int i = 0; i < m_LoadedCueSheetList.Count; i++)
			{
				soundMng.UnloadCueSheet(m_LoadedCueSheetList[i]);
			}

			for (int i = 0; i < m_LoadedVOICECueSheetList.Count; i++)
			{
				soundMng.UnloadVoiceCueSheet(m_LoadedVOICECueSheetList[i]);
			}
		}

		public void PlaySE(string cueName)
		{
			// Without the ADV cue sheet the call is ignored and no handler is tracked.
			if (m_LoadedCueSheetList.IndexOf(eSoundCueSheetDB.ADV) >= 0)
			{
				string cues = GameSystem.Inst.DbMng.SoundCueSheetDB.GetParam(eSoundCueSheetDB.ADV).m_CueSheet;
				SoundHandler handle = new SoundHandler();
				GameSystem.Inst.SoundMng.PlaySE(cues, cueName, handle, 1f, 0, -1, -1);
				m_SEList.Add(handle);
			}
		}

		public void StopAllSE()
		{
			for (int i = 0; i < m_SEList.Count; i++)
			{
				// Stopped handlers stay in the list until the next Update finds that they are no
				// longer playing.
				m_SEList[i].Stop();
			}
		}

		public bool IsPlayingSE()
		{
			// Stays true until Update prunes finished handlers, so a sound that has just ended
			// still counts until then.
			return m_SEList.Count > 0;
		}

		// ADVキャラ表示時にボイス読み込んでおきたいので作成
		public void LoadVOICECharaID(string advCharaID)
		{
			Debug.Log("LoadVoice : " + advCharaID);
			// When a named type is set, its voice cue sheet is looked up through SoundManager.
			// Otherwise the character's own cue sheet name is used. A None type or an empty name
			// loads nothing.
			if (m_Player.GetADVCharacterParam(advCharaID).m_NamedType != -1)
			{
				eCharaNamedType namedType = (eCharaNamedType)m_Player.GetADVCharacterParam(advCharaID).m_NamedType;
				if (namedType != eCharaNamedType.None)
				{
					LoadVOICECueSheet(namedType);
				}
			}
			else
			{
				string cueSheet = m_Player.GetADVCharacterParam(advCharaID).m_CueSheet;
				if (!string.IsNullOrEmpty(cueSheet))
				{
					LoadVOICECueSheet(cueSheet);
				}
			}
		}

		private void LoadVOICECueSheet(eCharaNamedType namedType)
		{
			string cueSheet = GameSystem.Inst.SoundMng.GetVoiceCueSheet(namedType);
			LoadVOICECueSheet(cueSheet);
		}

		private void LoadVOICECueSheet(string cueSheet)
		{
			// まだ読んでなかったら読む
			if (!m_LoadedVOICECueSheetList.Contains(cueSheet))
			{
				GameSystem.Inst.SoundMng.LoadVoiceCueSheet(cueSheet);
				m_LoadedVOICECueSheetList.Add(cueSheet);
			}
		}

		public void PlayVOICE(eCharaNamedType namedType, eSoundVoiceListDB cue)
		{
			SoundHandler handle = new SoundHandler();
			GameSystem.Inst.SoundMng.PlayVOICE(namedType, cue, handle, 1f, 0, -1, -1);
			m_VOICEList.Add(handle);
		}

		public void PlayVOICE(eCharaNamedType namedType, string cue)
		{
			SoundHandler handle = new SoundHandler();
			// The named type is turned into its voice cue sheet name, so this matches the string
			// overload below.
			GameSystem.Inst.SoundMng.PlayVOICE(GameSystem.Inst.SoundMng.GetVoiceCueSheet(namedType), cue, handle, 1f, 0, -1, -1);
			m_VOICEList.Add(handle);
		}

		public void PlayVOICE(string cueSheet, string cue)
		{
			SoundHandler handle = new SoundHandler();
			GameSystem.Inst.SoundMng.PlayVOICE(cueSheet, cue, handle, 1f, 0, -1, -1);
			m_VOICEList.Add(handle);
		}

		public void StopAllVOICE()
		{
			for (int i = 0; i < m_VOICEList.Count; i++)
			{
				m_VOICEList[i].Stop();
			}
		}

		public bool IsPlayingVOICE()
		{
			return m_VOICEList.Count > 0;
		}
	}
}
