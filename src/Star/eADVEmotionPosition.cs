/*
 * Four emotion positions numbered 0 to 3 in declaration order.
 */
namespace Star
{
	public enum eADVEmotionPosition
	{
		CharaFace,
		CharaFaceRight,
		CharaFaceLeft,
		CharaBottom,
	}
}
