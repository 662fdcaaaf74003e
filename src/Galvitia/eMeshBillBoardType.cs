/*
 * Off is 0, so a default-initialised field means no billboarding.
 */
namespace Galvitia
{
	// メッシュのビルボード種別
	public enum eMeshBillBoardType
	{
		eMeshBillBoardType_Off,
		eMeshBillBoardType_XYZ,
		eMeshBillBoardType_X,
		eMeshBillBoardType_Y,
		eMeshBillBoardType_Z,
	}
}
