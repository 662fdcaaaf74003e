/*
 * Rejoice action: plays the Rejoice motion with ClampForever and runs until that motion stops
 * playing.
 */
using UnityEngine;


namespace Star
{
	public class RoomCharaActRejoice : IRoomCharaAct
	{
		public RoomCharaActRejoice(){}

		public void RequestRejoiceMode( RoomObjectCtrlChara pbase )
		{
			pbase.PlayMotion(RoomDefine.eAnim.Rejoice,WrapMode.ClampForever);
		}

		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = true;

			if( !pbase.IsPlayingMotion(RoomDefine.eAnim.Rejoice) )
			{
				flg = false;
			}
			return flg;
		}
	}
}
