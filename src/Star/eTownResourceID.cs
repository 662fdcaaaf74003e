/*
 * Three icon resource IDs numbered 0 to 2 in declaration order.
 */
namespace Star
{
	public enum eTownResourceID
	{
		ICON_STAMINA,
		ICON_CHARACOIN,
		ICON_ARUMADILO,
	}
}
