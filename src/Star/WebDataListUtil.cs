namespace Star
{
	public class WebDataListUtil
	{
	}
}
