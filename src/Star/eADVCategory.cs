/*
 * Four ADV categories numbered 0 to 3 in declaration order.
 */
namespace Star
{
	public enum eADVCategory
	{
		Story = 0,
		Event,
		Chara,
		Cross,
	}
}
