/*
 * Builds a new character action for a room object event type. Sit, Sleep and SitBook each get
 * their own class, while Lift, PlayAnime, TriggerChange and any other type share
 * CharaActionPlayAnime, so the result is never null.
 */
using UnityEngine;

namespace Star {
	//	インスタンス生成エンジン
	public class RoomActionCreate
	{
		public RoomActionCreate()
		{
		}

		//	ロビーオブジェクトイベントのインスタンス生成
		public static ICharaRoomAction CreateEventAction( eRoomObjectEventType ftype )
		{
			ICharaRoomAction	core = null;

			switch( ftype )
			{
				case eRoomObjectEventType.Lift:
					core = new CharaActionPlayAnime();
					break;

				case eRoomObjectEventType.Sit:
					core = new CharaActionSit();
					break;

				case eRoomObjectEventType.Sleep:
					core = new CharaActionSleep();
					break;

				case eRoomObjectEventType.PlayAnime:
					core = new CharaActionPlayAnime();
					break;

				case eRoomObjectEventType.TriggerChange:
					core = new CharaActionPlayAnime();
					break;

				case eRoomObjectEventType.SitBook:
					core = new CharaActionSitBook();
					break;

				default:
					core = new CharaActionPlayAnime();
					break;
			}
			return core;
		}
	}
}
