/*
 * None is -1, which makes Player 0 and Enemy 1.
 */
namespace Star
{
	public enum eCharaResourceType
	{
		None = -1,
		Player,
		Enemy,
	}
}
