/*
 * A single value, PrioGetItem, numbered 0.
 */
namespace Star
{
	public enum eTownAction
	{
		PrioGetItem,
	}
}
