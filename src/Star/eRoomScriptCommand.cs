/*
 * Room script command kinds with explicit consecutive values 0 through 23, so each command keeps
 * its number even if entries are moved.
 */
namespace Star
{
	/// <summary>
	/// スクリプトのコマンド種別.
	/// </summary>
	public enum eRoomScriptCommand
	{
		AnimePlay = 0,
		Wait = 1,
		AnimeWait = 2,
		Bind = 3,
		NonBind = 4,
		ViewMode = 5,
		Move = 6,
		PopupMsg = 7,
		SePlay = 8,
		Jump = 9,
		FaceAnime = 10,
		ProgramEvent = 11,
		ObjectDir = 12,
		Effect = 13,
		BaseTrs = 14,
		PosAnime = 15,
		RotAnime = 16,
		BindRot = 17,
		FrameChange = 18,
		CharaViewMode = 19,
		ObjAnime = 20,
		CharaCfg = 21,
		CueSe = 22,
		ObjCfg = 23,
	}
}
