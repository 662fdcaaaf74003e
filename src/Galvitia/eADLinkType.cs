/*
 * Values start at 0 in declaration order, so Standard is 0 and Spring 1.
 */
namespace Galvitia
{
	// 揺れもののリンク種別
	public enum eADLinkType
	{
		eADLinkType_Standard,
		eADLinkType_Spring,
	}
}
