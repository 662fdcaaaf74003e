namespace Star
{
	public class MasterDataUtil
	{
	}
}
