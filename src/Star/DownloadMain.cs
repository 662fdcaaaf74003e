/*
 * Hosts the download screen. Start sets up the serialized download UI and requests the main state.
 * ChangeState builds a fresh DownloadState_Main when the pending state is STATE_MAIN and returns
 * null otherwise.
 */
using UnityEngine;

using Star.UI.Download;

namespace Star
{
	/// <summary>
	/// ダウンロード画面のメインクラス
	/// </summary>
	public class DownloadMain : GameStateMain
	{
		public const int STATE_MAIN = 0;

		/// <summary>
		/// Exposed so the main state can play the UI in and out and push progress to it.
		/// </summary>
		public DownloadUI DownloadUI { get { return m_UI; } }

		/// <summary>ダウンロードUI</summary>
		[SerializeField]	private DownloadUI	m_UI;

		/// <summary>
		/// 初期化.
		/// </summary>
		void Start()
		{
			m_UI.Setup(false);

			SetNextState(STATE_MAIN);
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		void OnDestroy()
		{
			m_UI = null;
		}

		/// <summary>
		/// 状態変更リクエスト.
		/// </summary>
		public override GameStateBase ChangeState(int stateID)
		{
			switch( m_NextStateID )
			{
				case STATE_MAIN:
					return new DownloadState_Main( this );
			}
			return null;
		}
	}
}
