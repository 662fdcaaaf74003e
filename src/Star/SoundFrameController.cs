/*
 * Schedules sound cues against a frame counter that the caller supplies. Callers register cues
 * with AddRequestParam, call Prepare or PrepareQuick, poll IsCompletePrepare, then call Play, and
 * pass the current frame to Update every frame. Prepare loads the cue sheet through SoundManager,
 * and Update then moves through its states: waiting for the cue sheet, buffering the earliest
 * voice streams, then Stop. While playing, Update starts voice streams a set number of frames
 * ahead and fires each cue once its play frame is reached, either by resuming its prepared handle
 * or by playing it directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star {

	/// <summary>
	/// フレーム指定用のサウンド管理クラス.
	/// 
	/// ・１フレーム単位で指定した音を再生できます.
	/// ・指定フレームの指定フレーム前から裏で準備を開始します.
	/// ・ボイスは必ず指定フレーム前に再生準備をします.
	/// ・LoopReset=ONの場合は、指定フレーム再生のため裏で再度再生できるよう準備しておきます.
	/// </summary>
	public class SoundFrameController {

		/// <summary>再生準備開始指定フレーム.</summary>
		private const int DEFAULT_PREPARE_START_FRAME = 15;

		/// <summary>ステータス.</summary>
		private enum eStatus {
			/// <summary>なし.</summary>
			None = -1,
			/// <summary>キューシート読込み中.</summary>
			Preparing_CueSheet,
			/// <summary>最初のボイスキュー準備中.</summary>
			Preparing_FirstStream,
			/// <summary>再生停止中.</summary>
			Stop,
			/// <summary>再生開始中.</summary>
			Play,
			/// <summary>エラー.</summary>
			Error,
		}

		/// <summary>リクエストパラメータ.</summary>
		private class RequestParam {
			/// <summary>再生指定フレーム.</summary>
			public int m_PlayFrame;
			/// <summary>キュー名称(ボイスのみ).</summary>
			public string m_CueName;
			/// <summary>キュー番号.</summary>
			public eSoundSeListDB m_CueID = eSoundSeListDB.Max;
			/// <summary>ステータス.</summary>
			public eRequestParamStatus m_Status;
			/// <summary>ループ再生でフレームで指示して止める場合はONにする</summary>
			public bool m_LoopReset;
			/// <summary>ループリセットチェック用</summary>
			public bool m_LoopResetCheck;
			/// <summary>ボイスフラグ.</summary>
			public bool m_IsVoice;
			/// <summary>サウンドハンドラ.</summary>
			public SoundHandler m_Hndl;

			/// <summary>
			/// Name-based request. Only requests created here can be voices, and only voices are
			/// prepared ahead of their frame.
			/// </summary>
			public RequestParam(int frame, string cueName, bool isVoice, bool loopReset) {
				m_PlayFrame = frame;
				m_CueName = cueName;
				m_IsVoice = isVoice;
				m_LoopReset = loopReset;
			}

			/// <summary>
			/// ID-based request for sound effects. m_CueName stays null, so Update plays it by
			/// m_CueID, and it is never treated as a voice.
			/// </summary>
			public RequestParam(int frame, eSoundSeListDB cueID, bool loopReset) {
				m_PlayFrame = frame;
				m_CueID = cueID;
				this.m_IsVoice = false;
				this.m_LoopReset = loopReset;
			}
		}

		/// <summary>
		/// リクエストパラメータステータス
		/// </summary>
		private enum eRequestParamStatus {
			/// <summary>
			/// None must stay 0, because PrepareCues compares the status against 0 directly.
			/// </summary>
			None = 0,
			Preparing,
			CompletePrepare,
			Played,
		}
	
		/// <summary>リクエストパラメータ.</summary>
		private List<RequestParam> m_RequestParams = new List<RequestParam>();
		/// <summary>ステータス.</summary>
		private eStatus m_Status = eStatus.None;
		/// <summary>再生準備開始指定フレーム.</summary>
		private int m_PrepareStartFrame = 0;
		/// <summary>SoundManagerインスタンス.</summary>
		private SoundManager m_SoundManager;
		/// <summary>キューシート名称.</summary>
		private string m_CueSheetName = string.Empty;
		/// <summary>ACBファイル名.</summary>
		private string m_AcbFile = string.Empty;
		/// <summary>AWBファイル名.</summary>
		private string m_AwbFile = string.Empty;
		/// <summary>準備中.</summary>
		private bool m_IsPreparing = false;

		/// <summary>
		/// キューシート名称プロパティ.
		/// </summary>
		public string CueSheetName {
			get {
				return m_CueSheetName;
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SoundFrameController(SoundManager soundManager, string cueSheetName, string acbFile, string awbFile = "") {
			m_SoundManager = soundManager;
			m_CueSheetName = cueSheetName;
			m_AcbFile = acbFile;
			m_AwbFile = awbFile;
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public void Destroy(bool stopIfStatusIsNotRemoved = true, bool isUnloadCueSheet = true) {
			// Resetting to None makes the status switch in Update do nothing until Prepare runs
			// again. Each handle is returned to SoundManager before the list that holds it is
			// cleared.
			m_Status = eStatus.None;
			m_IsPreparing = false;
			for(int i=0; i<m_RequestParams.Count; i++) {
				if (m_RequestParams[i].m_Hndl != null) {
					m_SoundManager.RemoveHndl(m_RequestParams[i].m_Hndl, stopIfStatusIsNotRemoved);
					m_RequestParams[i].m_Hndl = null;
				}
			}
			m_RequestParams.Clear();
			if (isUnloadCueSheet) {
				m_SoundManager.UnloadCueSheet(m_CueSheetName);
			}
		}

		/// <summary>
		/// 更新（毎フレーム）.
		/// </summary>
		public void Update(int currentFrame) {
			// Without a SoundManager nothing can be polled or played, so the whole update is
			// skipped.
			if (m_SoundManager == null) {
				return;
			}

			//[準備中]のキューを更新
			this.UpdatePreparingCues();

			// Runs after UpdatePreparingCues, so a stream that finished buffering this frame
			// already counts as CompletePrepare in the checks below.
			switch (m_Status) {
			case eStatus.Preparing_CueSheet:
				SoundDefine.eLoadStatus loadStatus = m_SoundManager.GetCueSheetLoadStatus(m_CueSheetName);
				// Any status other than Loading ends the wait, including a failed load.
				// FirstPrepareCues then starts every voice whose play frame is at most
				// m_PrepareStartFrame; with the default 15, that is voices at frames 0 to 15.
				if (loadStatus != SoundDefine.eLoadStatus.Loading) {
					//最初のボイスをStreaming読込み開始
					int prepareCount = this.FirstPrepareCues();
					if (prepareCount == 0) {
						//準備するキューがない・・・
						m_Status = eStatus.Stop;				//停止中
						m_IsPreparing = false;
					} else {
						m_Status = eStatus.Preparing_FirstStream;
					}
				}
				break;
			case eStatus.Preparing_FirstStream:
				// Stays in this state while any request is still Preparing, so Play is refused
				// until the early voice streams are buffered.
				bool isPreparingNow = false;
				for(int i=0; i<m_RequestParams.Count; i++) {
					if (m_RequestParams[i].m_Status == eRequestParamStatus.Preparing) {
						isPreparingNow = true;
						break;
					}
				}
				if (isPreparingNow == false) {
					//最初のボイス準備完了（もしくはキューなし）
					m_Status = eStatus.Stop;				//停止中
					m_IsPreparing = false;
				}
				break;
			case eStatus.Stop:
				break;
			case eStatus.Play:
				//再生中
				//キューシート【ShareMain.acb】「1524_line.acx」は 4 frame前のスタート予約でも抜けがでるので、
				//5frame前にしたいが・・・コスト高いので基本15frame前にしておく。

				//キューの再生準備を行う
				this.PrepareCues(currentFrame);
				
				//キューの再生
				for(int i=0; i<m_RequestParams.Count; i++) {
					// Requests are visited in play-frame order because Prepare sorted the list.
					RequestParam reqParam = m_RequestParams[i];
					if (reqParam.m_Status == eRequestParamStatus.Played) {
						//[再生指定済み]
						if (reqParam.m_LoopReset == false) {
							//1回再生を停止する設定なので、 [再生指定済み]はスキップ
							continue;
						}
						//２回以上ループ再生を想定しているので、１回再生後のframeを数える
						if (reqParam.m_LoopResetCheck == false) {
							//再生指定を超えたframeになったらLoopResetCheckを検知
							if (currentFrame > reqParam.m_PlayFrame) {
								// The frame has now moved past the play frame once, so the next
								// time it falls back to or below the play frame is taken as the
								// start of a new loop.
								reqParam.m_LoopResetCheck = true;
							}
						} else {
							// Example: a cue at frame 30 plays at 30, and the check is armed at
							// 31. When the counter wraps to 0, the request returns to
							// CompletePrepare and waits in the code below until frame 30 to fire
							// again.
							if (currentFrame <= reqParam.m_PlayFrame) {
								//2回再生を考慮して実装
								reqParam.m_LoopResetCheck = false;
								reqParam.m_Status = eRequestParamStatus.CompletePrepare;
							}
							else {
								//2回目の再生終了を数え中なので、 [再生指定済み]はスキップ
								continue;
							}
						}
					}

					//再生指定したフレームを超えた
					if ((reqParam.m_Status != eRequestParamStatus.Played) && (currentFrame >= reqParam.m_PlayFrame)) {
						//指定時間を過ぎたら
						if (reqParam.m_Hndl != null) {
							//Streamキューの場合は、AWBファイルの読込みは終了しているので再生。
							reqParam.m_Hndl.Resume();
						}
						else {
							//Streamキューの再生準備を行ってないものは、再生開始
							if (reqParam.m_IsVoice) {
								// Voices without a prepared handle are played directly, with the
								// same fixed arguments that PrepareCue passes.
								m_SoundManager.PlayVOICE(m_CueSheetName, reqParam.m_CueName, 1.0f, 0, -1, -1);
							}
							else {
								// A non-empty name takes precedence over m_CueID, which keeps its
								// Max default for name-based requests.
								if (string.IsNullOrEmpty(reqParam.m_CueName) == false) {
									//キュー番号の文字列指定で再生
									m_SoundManager.PlaySE(m_CueSheetName, reqParam.m_CueName, 1.0f, 0, -1, -1);
								}
								else {
									//キュー番号指定で再生
									m_SoundManager.PlaySE(reqParam.m_CueID, 1.0f, 0, -1, -1);
								}
							}
						}
						// Set regardless of the play call's result, so a cue fires once per pass
						// unless LoopReset re-arms it.
						reqParam.m_Status = eRequestParamStatus.Played;		//再生指定済み
					}
				}
				break;
			}
		}

		/// <summary>
		/// リクエストパラメータを追加.
		/// </summary>
		public void AddRequestParam(int frame, string cueName, bool isVoice, bool loopReset) {
			// Requests can be added in any order. Prepare and PrepareQuick sort them by frame, so
			// add them before calling either.
			RequestParam param = new RequestParam(frame, cueName, isVoice, loopReset);
			m_RequestParams.Add(param);
		}

		public void AddRequestParam(int frame, eSoundSeListDB cueID, bool loopReset) {
			RequestParam param = new RequestParam(frame, cueID, loopReset);
			m_RequestParams.Add(param);
		}

		/// <summary>
		/// 再生準備.
		/// </summary>
		public void Prepare(int prepareStartFrame = DEFAULT_PREPARE_START_FRAME) {
			// Stored for PrepareCues, which starts preparing a voice once the current frame
			// reaches its play frame minus this value.
			m_PrepareStartFrame = prepareStartFrame;

			//キューを昇順に並び替えておく
			m_RequestParams.Sort(CompareRequestParam);

			//キューシート読込み開始
			bool result = m_SoundManager.LoadCueSheet(m_CueSheetName, m_AcbFile, m_AwbFile);
			// On failure the status becomes Error with m_IsPreparing cleared, so IsCompletePrepare
			// returns true, and Update's switch has no case for Error.
			if (result) {
				m_Status = eStatus.Preparing_CueSheet;
				m_IsPreparing = true;
			} else {
				m_Status = eStatus.Error;
				m_IsPreparing = false;
			}
		}

		/// <summary>
		/// 再生準備（キューシートの再生準備のみ行う場合に利用）.
		/// </summary>
		public void PrepareQuick(int prepareStartFrame = DEFAULT_PREPARE_START_FRAME) {
			m_PrepareStartFrame = prepareStartFrame;

			//キューを昇順に並び替えておく
			m_RequestParams.Sort(CompareRequestParam);

			// Skips cue-sheet loading and initial voice buffering. Voices are then prepared only
			// while playing, by PrepareCues in Update.
			m_Status = eStatus.Stop;
			m_IsPreparing = false;
		}

		/// <summary>
		/// 準備完了.
		/// </summary>
		public bool IsCompletePrepare() {
			// Also returns true before any Prepare call and after Destroy or PrepareQuick, since
			// m_IsPreparing is false in each of those cases.
			return !m_IsPreparing;
		}

		/// <summary>
		/// 再生開始.
		/// </summary>
		public bool Play() {
			if (this.IsCompletePrepare() == false) {
				return false;
			}
			// From here Update prepares and fires cues against the frame it is given.
			m_Status = eStatus.Play;
			return true;
		}

		/// <summary>
		/// キューパラメータの昇順比較関数.
		/// </summary>
		private static int CompareRequestParam(RequestParam A, RequestParam B) {
			// Orders by m_PlayFrame only. List.Sort is not stable, so requests that share a frame
			// may end up in any relative order.
			if (A.m_PlayFrame > B.m_PlayFrame) {
				return 1;
			}
			if (A.m_PlayFrame < B.m_PlayFrame) {
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// 最初に準備するキューを再生準備.
		/// </summary>
		private int FirstPrepareCues() {
			// Passing frame 0 prepares the voices due within the first m_PrepareStartFrame frames,
			// before playback starts.
			return this.PrepareCues(0);
		}

		/// <summary>
		/// キューを再生準備.
		/// </summary>
		/// <param name="currentFrame">現在フレーム.</param>
		private int PrepareCues(int currentFrame) {
			//準備が必要なボイスを先行ロードさせる
			int preparAddCount = 0;
			for(int i=0; i<m_RequestParams.Count; i++) {
				if (m_RequestParams[i].m_IsVoice == false) {
					//ボイス以外は1Frame以下の再生開始になるケースが多いので準備は行わない
					continue;
				}
				// 0 is eRequestParamStatus.None, so only requests never prepared, or whose
				// preparation failed, are tried.
				if (m_RequestParams[i].m_Status != 0) {
					//準備中・準備完了・再生済みはスキップ
					continue;
				}

				//m_PrepareStartFrame フレーム前きた？
				if (currentFrame >= (m_RequestParams[i].m_PlayFrame - m_PrepareStartFrame)) {
					//再生準備開始（優先）
					bool ret = this.PrepareCue(m_RequestParams[i]);
					// Example: a play frame of 40 with the default 15 starts preparation at frame
					// 25. A failed attempt leaves the request at None, so it is retried on the
					// next call.
					if (ret) {
						preparAddCount++;
					}
				}
			}
			return preparAddCount;
		}

		/// <summary>
		/// キューの再生準備.
		/// </summary>
		/// <returns>再生準備を開始できたか.</returns>
		private bool PrepareCue(RequestParam reqParam) {
			if (reqParam.m_IsVoice) {
				//------------
				//ボイス
				//Streamキューの再生準備呼び出し
				//------------
				reqParam.m_Hndl = new SoundHandler();
				// The handle is created before the call and stays on the request whatever the
				// result; a retry replaces it with a new one.
				bool ret = m_SoundManager.PrepareVOICE(m_CueSheetName, reqParam.m_CueName, reqParam.m_Hndl, 1.0f, 0, -1, -1);
				if (ret) {
					reqParam.m_Status = eRequestParamStatus.Preparing;		//[準備中]
					return true;
				}
				reqParam.m_Status = eRequestParamStatus.None;
				return false;
			}
			// Non-voice requests are never prepared ahead; Update plays them directly at their
			// frame.
			return false;
		}

		/// <summary>
		/// [準備中]のキューを更新.
		/// </summary>
		private void UpdatePreparingCues() {
			//[準備中]のキューを更新
			for(int i=0; i<m_RequestParams.Count; i++) {
				// Only Preparing requests that have a handle are polled. Once the handle reports
				// it is prepared, the request becomes CompletePrepare, which both the
				// Preparing_FirstStream wait and PrepareCues treat as no longer pending.
				eRequestParamStatus s = m_RequestParams[i].m_Status;
				if (s == eRequestParamStatus.Preparing) {
					//[準備中]のキューチェック
					if (m_RequestParams[i].m_Hndl != null) {
						if (m_RequestParams[i].m_Hndl.IsCompletePrepare()) {
							//[準備完了]
							m_RequestParams[i].m_Status = eRequestParamStatus.CompletePrepare;
						}
					}
				}
			}
		}
	}
}
