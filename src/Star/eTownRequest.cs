/*
 * Two requests: BuildUp is 0 and BackCharaBind is 1.
 */
namespace Star
{
	public enum eTownRequest
	{
		BuildUp,
		BackCharaBind,
	}
}
