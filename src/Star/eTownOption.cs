namespace Star
{
	public enum eTownOption
	{
		Non = 0,
		System,
		Area,
		HitBuf,
		HitContent,
	}
}
