/*
 * Idle action that waits a random time, or ends at once when an interrupt is pending.
 */
using UnityEngine;


namespace Star
{
	//待機.
	public class RoomCharaActIdle : IRoomCharaAct
	{
		private float m_Timer;

		public RoomCharaActIdle(){}

		public void RequestIdleMode( RoomObjectCtrlChara pbase ,bool foveranm,float foffset=1.0f)
		{
			//LTの時間を進めた時の数値保険.
			m_Timer = UnityEngine.Random.Range( RoomDefine.CHARA_IDLE_PROCESS_TIME[0]*foffset,RoomDefine.CHARA_IDLE_PROCESS_TIME[1]*foffset );
			// foffset scales both bounds of the random time. With foveranm false, the current
			// motion and blink are left as they are.
			if(foveranm)
			{
				pbase.PlayMotion(RoomDefine.eAnim.Idle,WrapMode.Loop);
				pbase.SetBlink(true);
			}
		}

		//待機.
		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = true;

			m_Timer-=Time.deltaTime;

			if( m_Timer <= 0.0f || pbase.IsIrqRequest())
			{
				// Blink is switched off before the action reports its end.
				pbase.SetBlink(false);
				flg = false;
			}

			return flg;
		}
	}
}
