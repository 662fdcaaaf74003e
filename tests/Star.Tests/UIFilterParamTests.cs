using Star;
using Xunit;

public class UIFilterParamTests
{
	[Fact]
	public void FlagsAreKeptPerTypeAndBit()
	{
		var filter = new LocalSaveData.UIFilterParam();
		filter.SetFlag(2, 31, true);
		filter.SetFlag(2, 3, true);

		Assert.True(filter.HasFlag(2, 31));
		Assert.True(filter.HasFlag(2, 3));
		Assert.False(filter.HasFlag(1, 3));
		Assert.False(filter.ToggleFlg(2, 3));
		Assert.True(filter.HasFlag(2, 31));
		// a type out of range counts as set and toggling it changes nothing
		Assert.True(filter.ToggleFlg(LocalSaveData.UIFilterParam.FILTER_TYPE_MAX, 0));
	}
}
