/*
 * Placeholder action that stays running only while the character's handle is still preparing.
 */
using UnityEngine;


namespace Star
{
	//空警戒.
	public class RoomCharaActNone : IRoomCharaAct
	{
		public RoomCharaActNone(){}

		//空待機.
		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = true;

			if( !pbase.GetHandle().IsPreparing() )
			{
				flg = false;
			}
			return flg;
		}
	}
}
