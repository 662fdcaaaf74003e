/*
 * Plays a voice cue from the first character listed in the room, choosing the voice by that
 * character's named type; nothing plays when the room is empty.
 */
namespace Star
{
	public static partial class UIUtility
	{
		// 部屋にいるキャラクター (スケジュールで動く先頭) の声.
		public static void PlayVoiceScheduleChara(eSoundVoiceListDB cueID)
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			UserFieldCharaData fieldChara = gameSystem.UserDataMng.UserFieldChara;
			if (fieldChara.GetRoomInCharaNum() <= 0)
			{
				return;
			}
			int charaID = fieldChara.GetRoomInCharaAt(0).CharacterID;
			gameSystem.SoundMng.PlayVOICE((eCharaNamedType)gameSystem.DbMng.CharaListDB.GetParam(charaID).m_NamedType, cueID);
		}
	}
}
