namespace Star
{
	public class UIUtility
	{
	}
}
