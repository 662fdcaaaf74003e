/*
 * Tracks which CRI Atom cue sheets are registered, pools sound objects, and starts SE, voice and
 * BGM cues at volumes scaled per category. Setup stores the lookup tables, and a cue sheet must be
 * loaded before any request for it can succeed. Each request takes an object from the pool, starts
 * it and may bind it to a SoundHandler. Update must run every frame to return finished,
 * unreferenced objects to the pool. BGM goes through one shared handler, so starting a BGM stops
 * the previous one, and Destroy stops everything and unregisters every cue sheet.
 */
using System.Collections.Generic;
using System.IO;

namespace Star
{
	/// <summary>
	/// サウンド管理 : キューシートの読み込み状態とBGM/SE/VOICEの再生 (CriAtom上)
	/// </summary>
	public class SoundManager
	{
		private SoundCueSheetDB m_CueSheetDB;
		private SoundSeListDB m_SeListDB;
		private SoundBgmListDB m_BgmListDB;
		private SoundVoiceListDB m_VoiceListDB;
		private NamedListDB m_NamedListDB;

		/// <summary>
		/// Maps cue sheet names to load status. A name missing here counts as None, and only names
		/// in this map are removed on Destroy.
		/// </summary>
		private Dictionary<string, SoundDefine.eLoadStatus> m_CueSheetStatus = new Dictionary<string, SoundDefine.eLoadStatus>();
		private bool m_IsRegisteredInstalledAcf;

		/// <summary>
		/// Objects handed out by requests. They move to m_InactiveObjs once unreferenced and
		/// removed, and are reused from there.
		/// </summary>
		private List<SoundObject> m_ActiveObjs = new List<SoundObject>();
		private List<SoundObject> m_InactiveObjs = new List<SoundObject>();

		/// <summary>
		/// The single handler every BGM request binds to, which is what keeps BGM to one at a time.
		/// </summary>
		private SoundHandler m_BgmHndl = new SoundHandler();
		private string m_BgmCueSheet;
		private string m_BgmCueName;

		/// <summary>
		/// Indexed by category; all three start at full volume.
		/// </summary>
		private float[] m_CategoryVolumes = new float[SoundDefine.CATEGORY_NUM] { 1f, 1f, 1f };

		public void Setup(SoundCueSheetDB cueSheetDB, SoundSeListDB seListDB, SoundBgmListDB bgmListDB, SoundVoiceListDB voiceListDB, NamedListDB namedListDB)
		{
			SetDatabase(cueSheetDB, seListDB, bgmListDB, voiceListDB, namedListDB);
		}

		public void SetDatabase(SoundCueSheetDB cueSheetDB, SoundSeListDB seListDB, SoundBgmListDB bgmListDB, SoundVoiceListDB voiceListDB, NamedListDB namedListDB)
		{
			m_CueSheetDB = cueSheetDB;
			m_SeListDB = seListDB;
			m_BgmListDB = bgmListDB;
			m_VoiceListDB = voiceListDB;
			m_NamedListDB = namedListDB;
		}

		public SoundCueSheetDB GetSoundCueSheetDB()
		{
			return m_CueSheetDB;
		}

		public void Destroy()
		{
			// BGM is stopped first so its handler drops its reference before the objects are
			// destroyed.
			StopBGM();
			foreach (SoundObject o in m_ActiveObjs)
			{
				o.Destroy();
			}
			foreach (SoundObject o in m_InactiveObjs)
			{
				o.Destroy();
			}
			m_ActiveObjs.Clear();
			m_InactiveObjs.Clear();
			// The dictionary is cleared only after this loop, so the keys are not changed while
			// they are being iterated.
			foreach (string cueSheet in m_CueSheetStatus.Keys)
			{
				CriAtom.RemoveCueSheet(cueSheet);
			}
			m_CueSheetStatus.Clear();
		}

		/// <summary>再生の終わった参照の無いオブジェクトを未使用へ戻す</summary>
		public void Update()
		{
			// Walks backwards so RemoveAt does not skip the element after a removed one.
			for (int i = m_ActiveObjs.Count - 1; i >= 0; i--)
			{
				SoundObject o = m_ActiveObjs[i];
				o.Update();
				// An object still held by a handler stays active even after its sound has
				// finished.
				if (o.Ref <= 0 && o.GetStatus() == SoundObject.eStatus.Removed)
				{
					m_ActiveObjs.RemoveAt(i);
					m_InactiveObjs.Add(o);
				}
			}
		}

		//============================================================
		// キューシート

		/// <summary>追加インストールしたACFを登録する</summary>
		public void RegisterInstalledAcf()
		{
			// Records whether an ACF file sits in the install folder.
			m_IsRegisteredInstalledAcf = File.Exists(Path.Combine(CRIFileInstaller.InstallPath, SoundDefine.ACF_FILE_NAME));
		}

		/// <summary>インストール先にあればそのファイル、無ければ組み込みのファイル名</summary>
		private string GetFilePath(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return fileName;
			}
			string installed = Path.Combine(CRIFileInstaller.InstallPath, fileName);
			// A file in the install folder wins; otherwise the bare file name is passed on
			// unchanged.
			return File.Exists(installed) ? installed : fileName;
		}

		public bool LoadCueSheet(string cueSheet, string acbFile, string awbFile)
		{
			if (string.IsNullOrEmpty(cueSheet))
			{
				return false;
			}
			// Any known status, not only Loaded, makes a repeat load a no-op that still reports
			// success.
			if (GetCueSheetLoadStatus(cueSheet) != SoundDefine.eLoadStatus.None)
			{
				return true;
			}
			// A null ACB name derives both file names from the cue sheet and overwrites any AWB
			// name given. A non-null ACB name keeps the AWB name as passed.
			if (acbFile == null)
			{
				acbFile = cueSheet + SoundDefine.EXT_ACB;
				awbFile = cueSheet + SoundDefine.EXT_AWB;
			}
			// The sheet counts as loaded as soon as it is added, so its status goes straight to
			// Loaded.
			CriAtom.AddCueSheet(cueSheet, GetFilePath(acbFile), GetFilePath(awbFile));
			m_CueSheetStatus[cueSheet] = SoundDefine.eLoadStatus.Loaded;
			return true;
		}

		public bool LoadCueSheet(eSoundCueSheetDB cueSheetID)
		{
			return LoadCueSheet(m_CueSheetDB.GetParam(cueSheetID).m_CueSheet, null, null);
		}

		public void UnloadCueSheet(string cueSheet)
		{
			// Only sheets recorded by this class are removed from CRI Atom; unknown names do
			// nothing.
			if (m_CueSheetStatus.Remove(cueSheet))
			{
				CriAtom.RemoveCueSheet(cueSheet);
			}
		}

		public void UnloadCueSheet(eSoundCueSheetDB cueSheetID)
		{
			UnloadCueSheet(m_CueSheetDB.GetParam(cueSheetID).m_CueSheet);
		}

		public SoundDefine.eLoadStatus GetCueSheetLoadStatus(eSoundCueSheetDB cueSheetID)
		{
			return GetCueSheetLoadStatus(m_CueSheetDB.GetParam(cueSheetID).m_CueSheet);
		}

		public SoundDefine.eLoadStatus GetCueSheetLoadStatus(string cueSheet)
		{
			SoundDefine.eLoadStatus status;
			// A null name counts as None instead of throwing on the dictionary lookup.
			if (cueSheet != null && m_CueSheetStatus.TryGetValue(cueSheet, out status))
			{
				return status;
			}
			return SoundDefine.eLoadStatus.None;
		}

		public bool IsLoadingCueSheets()
		{
			// True while any sheet is marked Loading; sheets loaded here are recorded straight as
			// Loaded.
			return m_CueSheetStatus.ContainsValue(SoundDefine.eLoadStatus.Loading);
		}

		/// <summary>キャラ毎のボイスのキューシート名</summary>
		public string GetVoiceCueSheet(eCharaNamedType namedType)
		{
			// The number is zero-padded to three digits, so named type 7 gives Voice_007.
			return string.Format("Voice_{0:D3}", (int)namedType);
		}

		public bool LoadVoiceCueSheet(string cueSheet)
		{
			return LoadCueSheet(cueSheet, null, null);
		}

		public bool LoadVoiceCueSheet(eCharaNamedType namedType)
		{
			return LoadVoiceCueSheet(GetVoiceCueSheet(namedType));
		}

		public void UnloadVoiceCueSheet(string cueSheet)
		{
			UnloadCueSheet(cueSheet);
		}

		public void UnloadVoiceCueSheet(eCharaNamedType namedType)
		{
			UnloadCueSheet(GetVoiceCueSheet(namedType));
		}

		/// <summary>キューのトラック数 (プレースホルダのキューは1トラック)</summary>
		public int GetTrackNum(eCharaNamedType namedType, string cueName)
		{
			CriAtomExAcb acb = CriAtom.GetAcb(GetVoiceCueSheet(namedType));
			// Returns 1 when the cue exists in that character's voice sheet, and 0 when it does
			// not or no ACB is found.
			return (acb != null && acb.Exists(cueName)) ? 1 : 0;
		}

		//============================================================
		// 音量

		public void SetCategoryVolume(SoundDefine.eCategory category, float volume, bool isApplyPlaying)
		{
			// The stored value affects later requests, where Request multiplies it into the cue
			// volume.
			m_CategoryVolumes[(int)category] = volume;
		}

		public void ApplySaveData(LocalSaveData saveData)
		{
			SetCategoryVolume(SoundDefine.eCategory.BGM, saveData.BgmVolume, true);
			SetCategoryVolume(SoundDefine.eCategory.SE, saveData.SeVolume, true);
			SetCategoryVolume(SoundDefine.eCategory.VOICE, saveData.VoiceVolume, true);
		}

		//============================================================
		// 再生

		private SoundObject ScoopObject()
		{
			SoundObject o;
			// Reuses the most recently freed object, or creates a new one, and puts it on the
			// active list either way.
			if (m_InactiveObjs.Count > 0)
			{
				o = m_InactiveObjs[m_InactiveObjs.Count - 1];
				m_InactiveObjs.RemoveAt(m_InactiveObjs.Count - 1);
			}
			else
			{
				o = new SoundObject();
			}
			m_ActiveObjs.Add(o);
			return o;
		}

		private bool Request(SoundDefine.eCategory category, bool isPrepare, string cueSheet, string cueName, SoundHandler hndl, float volume, int startTimeMiliSec, int fadeInMiliSec, int fadeOutMiliSec)
		{
			// Fails without taking an object when the sheet is not Loaded or the cue name is
			// empty.
			if (GetCueSheetLoadStatus(cueSheet) != SoundDefine.eLoadStatus.Loaded || string.IsNullOrEmpty(cueName))
			{
				return false;
			}
			SoundObject o = ScoopObject();
			// Final volume is the caller's value times the category's: 0.5 with an SE volume of
			// 0.8 plays at 0.4.
			float v = volume * m_CategoryVolumes[(int)category];
			if (isPrepare)
			{
				o.Prepare(cueSheet, cueName, v, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
			}
			else
			{
				o.Play(cueSheet, cueName, v, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
			}
			if (hndl != null)
			{
				// Releases whatever the handler held, stopping it if still live, before binding
				// the new object. Requests without a handler leave the object unreferenced, so
				// Update recycles it once it is removed.
				hndl.OnMngDestruct(true);
				hndl.OnMngConstruct(o);
			}
			return true;
		}

		public void RemoveHndl(SoundHandler hndl, bool stopIfStatusIsNotRemoved = true)
		{
			if (hndl != null)
			{
				// By default this also stops the sound unless it has already been removed.
				hndl.OnMngDestruct(stopIfStatusIsNotRemoved);
			}
		}

		public bool PlaySE(string cueSheet, string cueName, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			return Request(SoundDefine.eCategory.SE, false, cueSheet, cueName, null, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlaySE(string cueSheet, string cueName, SoundHandler hndl, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			return Request(SoundDefine.eCategory.SE, false, cueSheet, cueName, hndl, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlaySE(eSoundSeListDB cueID, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			// The null goes to the SoundHandler overload, so this sound plays unbound.
			return PlaySE(cueID, null, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlaySE(eSoundSeListDB cueID, SoundHandler hndl, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			// Out-of-range IDs, negative ones included, fail instead of throwing.
			if (m_SeListDB == null || cueID < 0 || (int)cueID >= m_SeListDB.m_Params.Length)
			{
				return false;
			}
			SoundSeListDB_Param param = m_SeListDB.m_Params[(int)cueID];
			// The SE row's cue sheet ID goes through the cue sheet table to get a sheet name.
			return PlaySE(m_CueSheetDB.GetParam((eSoundCueSheetDB)param.m_CueSheetID).m_CueSheet, param.m_CueName, hndl, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlayVOICE(string cueSheet, string cueName, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			return Request(SoundDefine.eCategory.VOICE, false, cueSheet, cueName, null, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlayVOICE(string cueSheet, string cueName, SoundHandler hndl, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			return Request(SoundDefine.eCategory.VOICE, false, cueSheet, cueName, hndl, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlayVOICE(eCharaNamedType namedType, eSoundVoiceListDB cueID, SoundHandler hndl = null, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			if (m_VoiceListDB == null || cueID < 0 || (int)cueID >= m_VoiceListDB.m_Params.Length)
			{
				return false;
			}
			// The sheet comes from the character's named type; only the cue name is read from the
			// voice row.
			return PlayVOICE(GetVoiceCueSheet(namedType), m_VoiceListDB.m_Params[(int)cueID].m_CueName, hndl, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PrepareVOICE(string cueSheet, string cueName, SoundHandler hndl, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = -1, int fadeOutMiliSec = -1)
		{
			return Request(SoundDefine.eCategory.VOICE, true, cueSheet, cueName, hndl, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		//============================================================
		// BGM (同時に1つ)

		private bool GetBgmCue(eSoundBgmListDB cueID, out string cueSheet, out string cueName)
		{
			cueSheet = null;
			cueName = null;
			// Outputs are set to null first, so they are defined even when the lookup fails.
			if (m_BgmListDB == null || cueID < 0 || (int)cueID >= m_BgmListDB.m_Params.Length)
			{
				return false;
			}
			SoundBgmListDB_Param param = m_BgmListDB.m_Params[(int)cueID];
			cueSheet = m_CueSheetDB.GetParam((eSoundCueSheetDB)param.m_CueSheetID).m_CueSheet;
			cueName = param.m_CueName;
			return true;
		}

		private bool RequestBGM(bool isPrepare, string cueSheet, string cueName, float volume, int startTimeMiliSec, int fadeInMiliSec, int fadeOutMiliSec)
		{
			// Stopping first frees the shared handler. If the request then fails, no BGM is left
			// playing.
			StopBGM();
			if (!Request(SoundDefine.eCategory.BGM, isPrepare, cueSheet, cueName, m_BgmHndl, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec))
			{
				return false;
			}
			// Names are stored only on success, for IsPlayingBGM to compare against.
			m_BgmCueSheet = cueSheet;
			m_BgmCueName = cueName;
			return true;
		}

		public bool PlayBGM(string cueSheet, string cueName, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = SoundDefine.BGM_DEFAULT_FADE_IN_MILI_SEC, int fadeOutMiliSec = SoundDefine.BGM_DEFAULT_FADE_OUT_MILI_SEC)
		{
			return RequestBGM(false, cueSheet, cueName, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PlayBGM(eSoundBgmListDB cueID, float volume = 1f, int startTimeMiliSec = 0, int fadeInMiliSec = SoundDefine.BGM_DEFAULT_FADE_IN_MILI_SEC, int fadeOutMiliSec = SoundDefine.BGM_DEFAULT_FADE_OUT_MILI_SEC)
		{
			string cueSheet, cueName;
			// && short-circuits, so an unknown ID never reaches PlayBGM and the current BGM keeps
			// playing.
			return GetBgmCue(cueID, out cueSheet, out cueName) && PlayBGM(cueSheet, cueName, volume, startTimeMiliSec, fadeInMiliSec, fadeOutMiliSec);
		}

		public bool PrepareBGM(string cueSheet, string cueName)
		{
			// Prepares at full volume with the default fades and no start offset.
			return RequestBGM(true, cueSheet, cueName, 1f, 0, SoundDefine.BGM_DEFAULT_FADE_IN_MILI_SEC, SoundDefine.BGM_DEFAULT_FADE_OUT_MILI_SEC);
		}

		public bool PrepareBGM(eSoundBgmListDB cueID)
		{
			string cueSheet, cueName;
			return GetBgmCue(cueID, out cueSheet, out cueName) && PrepareBGM(cueSheet, cueName);
		}

		public bool IsCompletePrepareBGM()
		{
			return m_BgmHndl.IsCompletePrepare();
		}

		/// <summary>準備済み、または一時停止中のBGMを再生する</summary>
		public void ResumeBGM()
		{
			m_BgmHndl.Resume();
		}

		public void SuspendBGM()
		{
			m_BgmHndl.Suspend();
		}

		public void StopBGM()
		{
			m_BgmHndl.OnMngDestruct(true);
			// Clearing the names makes IsPlayingBGM false for every cue until the next successful
			// request.
			m_BgmCueSheet = null;
			m_BgmCueName = null;
		}

		public bool IsPlayingBGM(string cueSheet, string cueName)
		{
			// A paused BGM still counts as playing, because the handler is asked to ignore pause.
			return m_BgmCueSheet == cueSheet && m_BgmCueName == cueName && m_BgmHndl.IsPlaying(true);
		}

		public bool IsPlayingBGM(eSoundBgmListDB cueID)
		{
			string cueSheet, cueName;
			return GetBgmCue(cueID, out cueSheet, out cueName) && IsPlayingBGM(cueSheet, cueName);
		}
	}
}
