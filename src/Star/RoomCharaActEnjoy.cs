/*
 * Enjoy action: plays the Enjoy motion with ClampForever and keeps running while that motion
 * reports playing.
 */
using UnityEngine;


namespace Star
{
	public class RoomCharaActEnjoy : IRoomCharaAct
	{
		public RoomCharaActEnjoy(){}

		public void RequestEnjoyMode( RoomObjectCtrlChara pbase )
		{
			pbase.PlayMotion(RoomDefine.eAnim.Enjoy,WrapMode.ClampForever);
		}

		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = true;

			if( !pbase.IsPlayingMotion(RoomDefine.eAnim.Enjoy) )
			{
				flg = false;
			}
			return flg;
		}
	}
}
