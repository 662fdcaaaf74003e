/*
 * Drives the download screen one step per update. When the game system is available, it closes the
 * loading UI, plays the download UI in and starts installing the first movie. While the install
 * runs, it feeds progress to the UI; on error it opens an OK window whose confirm callback
 * retries. When the install is done, it plays the UI out and, once the menu ends, transits to
 * signup or town. m_IsErrorWindow holds the wait step still while the error window is open.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ダウンロードのメインステート: 最初のムービーを取得して進捗を見せ、サインアップかタウンへ進む
	/// </summary>
	public class DownloadState_Main : GameStateBase
	{
		enum eStep
		{
			None = -1,
			First = 0,
			Download_Wait,						// ダウンロード待ち
			PlayOut_Wait,						// UIのアウト待ち
		}

		private const string FIRST_MOVIE = "mv_prologue";

		private DownloadMain m_Owner;
		private eStep m_Step = eStep.None;
		private bool m_IsErrorWindow = false;

		public DownloadState_Main(DownloadMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return DownloadMain.STATE_MAIN;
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
					{
						// Stays on this step until the game system exists and reports itself
						// available, because every later step reads its members.
						if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
						{
							break;
						}
						GameSystem.Inst.LoadingUI.Close();
						m_Owner.DownloadUI.PlayIn();
						GameSystem.Inst.CRIFileInstaller.Install(GameSystem.Inst.DbMng.CRIFileVersionDB, false, FIRST_MOVIE);
						m_Step = eStep.Download_Wait;
					}
					break;

				case eStep.Download_Wait:
					{
						CRIFileInstaller installer = GameSystem.Inst.CRIFileInstaller;
						// Shows 1 once installing has stopped, so the bar reads full both on
						// success and while the error window is up.
						m_Owner.DownloadUI.UpdateDownloadStatus(installer.IsInstalling ? installer.Ratio : 1f);
						if (installer.IsInstalling || m_IsErrorWindow)
						{
							break;
						}
						if (installer.IsError)
						{
							GameSystem.Inst.CmnMsgWindow.Open(Star.UI.CommonMessageWindow.eType.OK, eText_MessageDB.DownloadErrTitle, eText_MessageDB.DownloadErr, OnConfirmDownloadError);
							m_IsErrorWindow = true;
							break;
						}
						m_Owner.DownloadUI.PlayOut();
						m_Step = eStep.PlayOut_Wait;
					}
					break;

				case eStep.PlayOut_Wait:
					{
						if (!m_Owner.DownloadUI.IsMenuEnd())
						{
							break;
						}
						m_Step = eStep.None;
						SceneLoader.Inst.TransitSceneAsync(APIUtility.IsNeedSignup() ? SceneDefine.eSceneID.Signup : SceneDefine.eSceneID.Town);
					}
					break;
			}
			// Returns State.INVALID on every step; the screen is left through the scene transit
			// instead.
			return State.INVALID;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}

		/// <summary>
		/// ダウンロードエラーを確認したら再試行する
		/// </summary>
		private void OnConfirmDownloadError(int answer)
		{
			// Clearing the flag lets the wait step poll the retried install again.
			m_IsErrorWindow = false;
			GameSystem.Inst.CRIFileInstaller.RetryInstall();
		}
	}
}
