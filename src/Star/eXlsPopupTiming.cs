/*
 * Six popup timings numbered 0 to 5, with PopNon as 0.
 */
namespace Star
{
	public enum eXlsPopupTiming
	{
		PopNon = 0,
		PopTown,
		PopBattle,
		PopChara,
		PopEdit,
		PopPlayer,
	}
}
