/*
 * Tweet action. It shows a random line in the character's HUD speech bubble and plays the line's
 * voice cue when it has one. The bubble closes once the 4.5 second timer has run out and no voice
 * is playing.
 */
using UnityEngine;


namespace Star
{
	public class RoomCharaActTweet : IRoomCharaAct
	{
		private float		m_Timer;
		private int m_VoiceReqID = -1;

		public RoomCharaActTweet(){}

		private int CalcTweetText(CharacterHandler phandle)
		{
			int	talkno = -1;
			if( ScheduleDataBase.GetScheduleHolyday().GetSecToHolydayType(ScheduleTimeUtil.GetSystemTimeSec()) != eHolidayType.NO_HOLIDAY )
			{
				// Integer Random.Range excludes the upper bound, so holidays pick 22000 to 22003
				// and other days 21000 to 21003.
				talkno = UnityEngine.Random.Range( 22000,22004 );
			}
			else
			{
				talkno = UnityEngine.Random.Range( 21000,21004 );
			}
			return talkno;
		}


		public void RequestTweetMode( RoomObjectCtrlChara pbase )
		{
			m_Timer = 4.5f;
			m_VoiceReqID = -1;

			pbase.PlayMotion(RoomDefine.eAnim.Idle,WrapMode.Loop);
			// Without a HUD, only the motion and the face change; no text or voice is used.
			pbase.SetFace(8);
			if( pbase.GetUIHud() != null )
			{
				int talkno = CalcTweetText(pbase.GetHandle());
				TweetListDB_Param param = pbase.GetHandle().CharaResource.TweetListDB.GetParam(talkno);

				SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.StopRequest(m_VoiceReqID);
				// A cue name that is null or only one character long is treated as no voice.
				if(param.m_VoiceCueName != null && param.m_VoiceCueName.Length>1)
				{
					m_VoiceReqID = GameSystem.Inst.VoiceCtrl.Request( (eCharaNamedType)GameSystem.Inst.DbMng.CharaListDB.GetParam(pbase.GetHandle().CharaID).m_NamedType, param.m_VoiceCueName, false );
				}
				pbase.GetUIHud().GetCharaTweet().Open( param.m_Text );
			}
		}

		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = true;

			m_Timer-=Time.deltaTime;

			if(	m_VoiceReqID != -1 )
			{
				if( !SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.IsPlaying(m_VoiceReqID) )
				{
					m_VoiceReqID = -1;
					// When the voice ends early, the remaining time is cut to at most 0.75
					// seconds; 3 seconds left becomes 0.75.
					if( m_Timer > 0.75f)
					{
						m_Timer = 0.75f;
					}
				}
			}
			// A voice that is still playing keeps the bubble open after the timer has run out.
			if( m_Timer <= 0.0f && m_VoiceReqID== -1 )
			{
				if( pbase.GetUIHud() != null )
				{
					pbase.GetUIHud().GetCharaTweet().Close();
				}
				m_VoiceReqID = -1;
				flg = false;
			}
			return flg;
		}
	}
}
