/*
 * Thirteen UI categories numbered 0 to 12, from Area to CharaTraningView.
 */
namespace Star
{
	public enum eTownUICategory
	{
		Area,
		FreeArea,
		Buf,
		FreeBuf,
		Content,
		Room,
		ShopView,
		SummonView,
		QuestView,
		EditView,
		TraningView,
		MissionView,
		CharaTraningView,
	}
}
