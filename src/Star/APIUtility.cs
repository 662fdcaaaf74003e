namespace Star
{
	public class APIUtility
	{
	}
}
