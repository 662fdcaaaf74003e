/*
 * Prepares movie playback as a step machine advanced once per update. It waits for GameSystem,
 * sets up the UI with skipping disabled, and resolves the file name. It checks the CRI file
 * version and downloads the file only when an update is needed, showing progress on the loading UI
 * and offering a retry when the download fails. It then stops the BGM and closes the loading UI,
 * and once the close completes it hands over to STATE_PLAY.
 */
using UnityEngine;
using Star.UI.MoviePlay;

namespace Star
{
	// 初期化ステート
	public class MoviePlayState_Init : MoviePlayState
	{
		/// <summary>
		/// The steps run in declaration order, except that First jumps straight to Transit when no
		/// download is needed.
		/// </summary>
		private enum eStep
		{
			None = -1,

			First = 0,              // 最初
			DownloadCRI,            // CRIダウンロード
			DownloadCRI_Wait,       // CRIダウンロード
			Transit,                // 画面遷移
			Transit_Wait,           // 画面遷移
			End,                    // 終了
		}

		private eStep m_Step = eStep.None;

		/// <summary>
		/// True while the download error window is open, so the window is not reopened every frame;
		/// the window's OK callback clears it and retries the install.
		/// </summary>
		private bool m_IsErrorWindow = false;

		// コンストラクタ
		public MoviePlayState_Init(MoviePlayMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return MoviePlayMain.STATE_INIT;
		}

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
		}

		public override int OnStateUpdate()
		{
			switch (m_Step)
			{
				case eStep.First:
                    // Stays in First, rechecking every update, until GameSystem exists and reports
                    // itself available.
                    if (GameSystem.Inst == null || !GameSystem.Inst.IsAvailable())
                    {
                        break;
                    }

					{
						GameSystem gameSys = GameSystem.Inst;

						m_Owner.MoviePlayUI.Setup(MoviePlayUI.eSkipMode.Disable);

                        // 再生ファイル
                        m_Owner.MoviePlayFileName = gameSys.GlobalParam.MoviePlayFileNameWithoutExt;

                        // A null or empty name from GlobalParam falls back to the prologue movie.
                        if (string.IsNullOrEmpty(m_Owner .MoviePlayFileName ))
                        {
                            m_Owner.MoviePlayFileName = "mv_prologue";
                        }

						// 再生ファイルのアップデート有無を確認
						CRIFileInstaller instller = gameSys.CRIFileInstaller;
						// Only a version mismatch for this file leads to the download steps;
						// otherwise the download is skipped.
						if (instller.CheckVersionUpdate(gameSys.DbMng.CRIFileVersionDB, m_Owner .MoviePlayFileName))
						{
							// アップデートが必要
							m_Step = eStep.DownloadCRI;
						}
						else
						{
							m_Step = eStep.Transit;
						}
					}
					break;

				case eStep.DownloadCRI:
					// ダウンロード中はスクリーンセーバーを起動しないようにする
					UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
					// 再生ムービーをダウンロード
                    GameSystem.Inst.CRIFileInstaller.Install(GameSystem.Inst.DbMng.CRIFileVersionDB, false, m_Owner.MoviePlayFileName);
					// Install is started only once; the next step only polls the installer.
					m_Step = eStep.DownloadCRI_Wait;
					break;

				case eStep.DownloadCRI_Wait:
					{
						CRIFileInstaller instller = GameSystem.Inst.CRIFileInstaller;

						GameSystem.Inst.LoadingUI.UpdateProgress(instller.Ratio);

						// While installing, only the progress bar moves. After the install ends,
						// either the error window opens or, on success, the step moves to Transit.
						if (instller.IsInstalling == true)
						{
							// ダウンロード中.
						}
						else if (m_IsErrorWindow == false)
						{
							if (instller.IsError == true)
							{
								// エラー発生中.
								string caption = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.DownloadErr);
								GameSystem.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, 
									GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.DownloadErrTitle),
									caption,
									null,
									OnConfirmCRIDownloadError
								);
								// OK時に再度ロードやり直しするためのフラグを立てる
								m_IsErrorWindow = true;
							}
							else
							{
								// ダウンロード完了.
								m_Step = eStep.Transit;
							}
						}
					}
					break;

				// Both paths pass through here, so the sleep timeout set for the download is
				// always restored before playback.
				case eStep.Transit:
					// スリープ設定をシステム設定に戻す
					UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;

					// BGM停止
                    GameSystem.Inst.SoundMng.StopBGM();

					GameSystem.Inst.LoadingUI.Close();
					m_Step = eStep.Transit_Wait;
					break;

				case eStep.Transit_Wait:
					// Waits for the loading UI to finish closing before leaving the state.
					if (GameSystem.Inst.LoadingUI.IsComplete())
					{
						m_Step = eStep.End;
					}
					break;

				case eStep.End:
					// Resetting to None makes later updates fall through and return Invalid.
					m_Step = eStep.None;
					return (int)MoviePlayMain.STATE_PLAY;
			}

			return (int)eStateID.Invalid;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);
		}

		/// <summary>
		/// CRIダウンロードエラー
		/// </summary>
		private void OnConfirmCRIDownloadError(int answer)
		{
			// 再実行だけだから別に見なくてもいい
			m_IsErrorWindow = false;
			// 再試行
			GameSystem.Inst.CRIFileInstaller.RetryInstall();
		}
	}
}
