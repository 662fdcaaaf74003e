/*
 * Keeps a character HUD pop-up open for m_MaxTime, or longer while a linked voice is still
 * playing, then closes it and ends the action.
 */
using UnityEngine;

namespace Star
{
public class RoomPartsPopUp : IRoomPartsAction
{
	public Star.UI.Room.RoomCharaHud	m_PopUp;
	public float	m_Time;
	public float	m_MaxTime;
	public int		m_VoiceLink;

	public RoomPartsPopUp( Star.UI.Room.RoomCharaHud popup, float ftime, int fvoicelink = -1 )
	{
		m_PopUp = popup;
		m_Time = 0;
		m_MaxTime = ftime;
		m_Active = true;
		m_VoiceLink = fvoicelink;
	}

	public override bool PartsUpdate()
	{
		m_Time += Time.deltaTime;

		//	音声リンクが切れてたら、セットアップ変更
		if ( m_VoiceLink != -1 ) {
			if ( SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.IsPlaying( m_VoiceLink ) == false ) {
				m_VoiceLink = -1;
				if ( m_Time < (m_MaxTime - 0.75f) ) {
					m_Time = m_MaxTime - 0.75f;
				}
			}
		}

		//	音声も終わってたら削除できるよ！
		if ( m_Time >= m_MaxTime && m_VoiceLink == -1 ) {
			m_PopUp.GetCharaTweet().Close();
			m_PopUp = null;
			m_Active = false;
		}
		return m_Active;
	}

	/// <summary>
	/// Closes the pop-up if it is still open and stops the linked voice, so cancelling leaves
	/// neither running.
	/// </summary>
	public override void PartsCancel()
	{
		if ( m_PopUp != null ) {
			m_PopUp.GetCharaTweet().Close();
			m_PopUp = null;
		}

		//	再生をストップ
		if ( m_VoiceLink != -1 ) {
			SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.StopRequest( m_VoiceLink );
			m_VoiceLink = -1;
		}
	}
}
}
