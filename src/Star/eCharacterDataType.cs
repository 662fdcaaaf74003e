/*
 * Five data kinds numbered 0 to 4, with Empty as 0.
 */
namespace Star
{
	public enum eCharacterDataType
	{
		Empty = 0,
		UserCharacterData,
		UserSupportData,
		GachaDetailMessage,
		Lock,
	}
}
