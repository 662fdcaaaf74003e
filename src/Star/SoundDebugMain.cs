/*
 * Auditions BGM, sound effects and character voices. Update runs a small state machine: once
 * GameSystem is available it hands the serialized databases to the sound manager, sets all three
 * category volumes to 1, selects the first BGM and SE entries, then waits for cue sheet loading
 * before entering Main. Every button and slider handler does nothing outside Main. ToggleSound
 * steps a category's index with wraparound. For BGM and SE it swaps cue sheets only when the sheet
 * ID changes, and drops back to the wait step while the new sheet loads. A voice is picked in two
 * parts: a character, whose voice cue sheet ToggleVoiceCueSheet swaps, and a voice cue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star {
	/// <summary>
	/// サウンドデバッグ用のメイン
	/// </summary>
	public class SoundDebugMain : MonoBehaviour {
		[SerializeField]
		private Text m_BGM_CueNameText = null;
		[SerializeField]
		private Slider m_BGM_Slider = null;
		[SerializeField]
		private Text m_SE_CueNameText = null;
		[SerializeField]
		private Slider m_SE_Slider = null;
		[SerializeField]
		private Text m_VOICE_CueSheetNameText = null;
		[SerializeField]
		private Text m_VOICE_CueNameText = null;
		[SerializeField]
		private Slider m_VOICE_Slider = null;

		[SerializeField]
		private SoundCueSheetDB m_SoundCueSheetDB;

		[SerializeField]
		private SoundBgmListDB m_SoundBgmListDB;
		[SerializeField]
		private SoundSeListDB m_SoundSeListDB;
		[SerializeField]
		private SoundVoiceListDB m_SoundVoiceListDB;

		[SerializeField]
		private NamedListDB m_NamedListDB;

		/// <summary>
		/// Each handle is reused for every play: the play handlers stop it and remove it from the
		/// sound manager before passing it to the next PlaySE or PlayVOICE call.
		/// </summary>
		private SoundHandler m_SeHndl = new SoundHandler();
		private SoundHandler m_VoiceHndl = new SoundHandler();
		/// <summary>
		/// Index into the GameSystem NamedListDB; -1 means no character has been picked yet.
		/// </summary>
		private int m_VoiceNamedDbIndex = -1;

		#region DebugParam
		private class DebugParam {
			public int m_Index = -1;
		}
		/// <summary>
		/// Slots stay null until the First step creates them; ToggleSound is first reached from
		/// that step, and every handler waits for Main, so none of them reads a null slot.
		/// </summary>
		private DebugParam[] m_DebugParam = new DebugParam[3];
		#endregion

		private enum eStep
		{
			None		= -1,

			First		= 0,

			Prepare,
			Prepare_Wait,

			CueSheetPrepare,
			CueSheetPrepare_Wait,

			Main,

			Destroy_0,
			Destroy_1,
		}
		private eStep m_Step = eStep.None;

		// Use this for initialization
		void Start() {
			m_Step = eStep.First;
		}

		// Update is called once per frame
		void Update() {
			switch(m_Step)
			{
				case eStep.First:
				{
					// Retries each frame until the GameSystem singleton exists and reports itself
					// available.
					if(SingletonMonoBehaviour<GameSystem>.Inst == null
						|| SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false) break;

					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetDatabase(
						m_SoundCueSheetDB,
						m_SoundSeListDB,
						m_SoundBgmListDB, 
						m_SoundVoiceListDB,
						m_NamedListDB);

					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetCategoryVolume(SoundDefine.eCategory.BGM, 1.0f, true);
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetCategoryVolume(SoundDefine.eCategory.SE, 1.0f, true);
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetCategoryVolume(SoundDefine.eCategory.VOICE, 1.0f, true);

					m_DebugParam[0] = new DebugParam();
					m_DebugParam[1] = new DebugParam();
					m_DebugParam[2] = new DebugParam();

					// Both indices start at -1, so stepping right selects entry 0 and, because
					// there is no previous sheet, loads its cue sheet; the voice index is left at
					// -1.
					ToggleSound(SoundDefine.eCategory.BGM, true);
					ToggleSound(SoundDefine.eCategory.SE, true);

					m_Step = eStep.Prepare_Wait;
				}
				break;
				case eStep.Prepare_Wait:
				{
					// Stays here while any cue sheet is still loading; ToggleSound also returns
					// here after starting a load.
					if (SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsLoadingCueSheets() == true) break;
					m_Step = eStep.Main;
				}
				break;
				case eStep.Main:
				{
				}
				break;
			}
		}

		// Named ならぬ Voiceキューシート切り替え
		private void ToggleVoiceCueSheet(bool isRight) {
			NamedListDB NamedListDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB;
			// Captured before the index moves, so the sheet unloaded is the previously shown
			// character's; on the first press the index is -1 and -1 is cast instead.
			eCharaNamedType prevNamedType = (eCharaNamedType)((m_VoiceNamedDbIndex >= 0)? NamedListDB.m_Params[m_VoiceNamedDbIndex].m_NamedType: -1);

			int size = NamedListDB.m_Params.Length;
			if(isRight == true) {
				m_VoiceNamedDbIndex++;
				// Wraps both ways: with 4 characters, stepping right from 3 gives 0 and stepping
				// left from 0 gives 3.
				if(m_VoiceNamedDbIndex >= size) {
					m_VoiceNamedDbIndex = 0;
				}
			} else {
				m_VoiceNamedDbIndex--;
				if(m_VoiceNamedDbIndex < 0) {
					m_VoiceNamedDbIndex = size-1;
				}
			}
			m_VOICE_CueSheetNameText.text = NamedListDB.m_Params[m_VoiceNamedDbIndex].m_NickName;

			// Unlike ToggleSound, this does not switch to Prepare_Wait, so the handlers stay
			// enabled while the voice sheet loads.
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.UnloadVoiceCueSheet(prevNamedType);
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadVoiceCueSheet(
				(eCharaNamedType)NamedListDB.m_Params[m_VoiceNamedDbIndex].m_NamedType);
		}

		// サウンドの切り替え
		private void ToggleSound(SoundDefine.eCategory category, bool isRight) {
			// Indexed by the category's integer value, while the play handlers read slots 0, 1 and
			// 2 for BGM, SE and VOICE, so the two must agree.
			DebugParam param = m_DebugParam[(int)category];

			int prevIndex = param.m_Index;
			int size = 0;
			switch(category) {
				case SoundDefine.eCategory.BGM:		size = m_SoundBgmListDB.m_Params.Length;	break;
				case SoundDefine.eCategory.SE:		size = m_SoundSeListDB.m_Params.Length;		break;
				case SoundDefine.eCategory.VOICE:	size = m_SoundVoiceListDB.m_Params.Length;	break;
			}

			if(isRight == true) {
				param.m_Index++;
				if(param.m_Index >= size) {
					param.m_Index = 0;
				}
			} else {
				param.m_Index--;
				if(param.m_Index < 0) {
					param.m_Index = size-1;
				}
			}
			
			int nowIndex = param.m_Index;

			// シートが違う場合のみロード
			switch(category) {
				case SoundDefine.eCategory.BGM:
				{
					// Loads only on the first selection or when the new entry uses a different cue
					// sheet ID, so stepping between cues on the same sheet keeps it loaded.
					if(prevIndex < 0 || m_SoundBgmListDB.m_Params[prevIndex].m_CueSheetID != m_SoundBgmListDB.m_Params[nowIndex].m_CueSheetID) {
						if(prevIndex >= 0) {
							// 前回のシートをアンロード
							SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.UnloadCueSheet((eSoundCueSheetDB)m_SoundBgmListDB.m_Params[prevIndex].m_CueSheetID);
						}
						// 今回のロード
						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet((eSoundCueSheetDB)m_SoundBgmListDB.m_Params[nowIndex].m_CueSheetID);
						// Handlers ignore input until Update sees loading finish and returns to
						// Main.
						m_Step = eStep.Prepare_Wait;
					}

					m_BGM_CueNameText.text = m_SoundBgmListDB.m_Params[nowIndex].m_CueName;
					break;
				}
				case SoundDefine.eCategory.SE:
				{
					if(prevIndex < 0 || m_SoundSeListDB.m_Params[prevIndex].m_CueSheetID != m_SoundSeListDB.m_Params[nowIndex].m_CueSheetID) {
						if(prevIndex >= 0) {
							// 前回のシートをアンロード
							SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.UnloadCueSheet((eSoundCueSheetDB)m_SoundSeListDB.m_Params[prevIndex].m_CueSheetID);
						}
						// 今回のロード
						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet((eSoundCueSheetDB)m_SoundSeListDB.m_Params[nowIndex].m_CueSheetID);
						m_Step = eStep.Prepare_Wait;
					}

					m_SE_CueNameText.text = m_SoundSeListDB.m_Params[nowIndex].m_CueName;
					break;
				}

				case SoundDefine.eCategory.VOICE:
				{
					// Only the label changes; the voice cue sheet is loaded per character by
					// ToggleVoiceCueSheet.
					m_VOICE_CueNameText.text = m_SoundVoiceListDB.m_Params[nowIndex].m_CueName;
					break;
				}
			}
		}

		//---
		public void OnDecideBGM_Play() {
			if (m_Step != eStep.Main) return;

			// The cue sheet name comes from SoundCueSheetDB using the selected entry's sheet ID,
			// and the cue name comes from the entry itself.
			string cueSheetName = SoundCueSheetDB_Ext.GetParam(this.m_SoundCueSheetDB, (eSoundCueSheetDB)m_SoundBgmListDB.m_Params[m_DebugParam[0].m_Index].m_CueSheetID).m_CueSheet;
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlayBGM(cueSheetName, m_SoundBgmListDB.m_Params[m_DebugParam[0].m_Index].m_CueName, 1.0f, 0, -1, -1);
		}
		public void OnDecideBGM_L() {
			if (m_Step != eStep.Main) return;
			ToggleSound(SoundDefine.eCategory.BGM, false);
		}
		public void OnDecideBGM_R() {
			if (m_Step != eStep.Main) return;
			ToggleSound(SoundDefine.eCategory.BGM, true);
		}
		public void OnChangedBGMVolume(float value) {
			if (m_Step != eStep.Main) return;
			// The slider's own value is read; the value argument is not used.
			float volume = this.m_BGM_Slider.value;
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetCategoryVolume(SoundDefine.eCategory.BGM, volume, true);
		}

		public void OnDecideSE_Play() {
			if (m_Step != eStep.Main) return;
			// Stopping and removing the handle first keeps one SE at a time on it.
			if (m_SeHndl.IsPlaying(false)) {
				m_SeHndl.Stop();
			}
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.RemoveHndl(m_SeHndl, true);

			string cueSheetName = SoundCueSheetDB_Ext.GetParam(this.m_SoundCueSheetDB, (eSoundCueSheetDB)m_SoundSeListDB.m_Params[m_DebugParam[1].m_Index].m_CueSheetID).m_CueSheet;
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(cueSheetName, m_SoundSeListDB.m_Params[m_DebugParam[1].m_Index].m_CueName, m_SeHndl, 1.0f, 0, -1, -1);

		}
		public void OnDecideSE_L() {
			if (m_Step != eStep.Main) return;
			ToggleSound(SoundDefine.eCategory.SE, false);
		}
		public void OnDecideSE_R() {
			if (m_Step != eStep.Main) return;
			ToggleSound(SoundDefine.eCategory.SE, true);
		}
		public void OnChangedSEVolume(float value) {
			if (m_Step != eStep.Main) return;
			float volume = this.m_SE_Slider.value;
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetCategoryVolume(SoundDefine.eCategory.SE, volume, true);
		}

		// Named ならぬ Voice切り替えボタン
		public void OnDecideVOICECueSheet_L() {
			if (m_Step != eStep.Main) return;
			ToggleVoiceCueSheet(false);
		}
		public void OnDecideVOICECueSheet_R() {
			if (m_Step != eStep.Main) return;
			ToggleVoiceCueSheet(true);
		}

		public void OnDecideVOICE_Play() {
			if (m_Step != eStep.Main) return;
			if (m_VoiceHndl.IsPlaying(false)) {
				m_VoiceHndl.Stop();
			}
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.RemoveHndl(m_VoiceHndl, true);

			eCharaNamedType namedType = (eCharaNamedType)((m_VoiceNamedDbIndex >= 0)? SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.m_Params[m_VoiceNamedDbIndex].m_NamedType: -1);
			// Nothing plays until a character and a voice cue have been picked, because both indices start at -1.
			if(namedType != eCharaNamedType.None && m_DebugParam[2].m_Index >= 0) {
				// The voice is identified by the entry's m_ID, not by its position in the list.
				eSoundVoiceListDB voiceCueID = 
					(eSoundVoiceListDB)m_SoundVoiceListDB.m_Params[m_DebugParam[2].m_Index].m_ID;

				SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlayVOICE(
					namedType,
					voiceCueID,
					m_VoiceHndl, 1.0f, 0, -1, -1);
			}
		}
		public void OnDecideVOICE_L() {
			if (m_Step != eStep.Main) return;
			ToggleSound(SoundDefine.eCategory.VOICE, false);
		}
		public void OnDecideVOICE_R() {
			if (m_Step != eStep.Main) return;
			ToggleSound(SoundDefine.eCategory.VOICE, true);
		}
		public void OnChangedVOICEVolume(float value) {
			if (m_Step != eStep.Main) return;
			float volume = this.m_VOICE_Slider.value;
			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.SetCategoryVolume(SoundDefine.eCategory.VOICE, volume, true);
		}
	}
}
