namespace Galvitia
{
	[System.Serializable]
	public class RangeValueColor : RangeValue<RGBA>
	{
	}
}
