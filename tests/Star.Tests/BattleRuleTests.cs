using System.Collections.Generic;
using Star;
using Xunit;

public class BattleRuleTests
{
	[Fact]
	public void ElementCompatibilityTakesTheBestOfTheAttackElements()
	{
		var water = new List<eElementType> { eElementType.Water };
		Assert.Equal(1, BattleCommandParser.JudgeElementCompatibility(water, eElementType.Fire));
		Assert.Equal(-1, BattleCommandParser.JudgeElementCompatibility(water, eElementType.Earth));
		Assert.Equal(0, BattleCommandParser.JudgeElementCompatibility(water, eElementType.Moon));
		Assert.Equal(1, BattleCommandParser.JudgeElementCompatibility(new List<eElementType> { eElementType.Fire, eElementType.Sun }, eElementType.Moon));
		Assert.Equal(0, BattleCommandParser.JudgeElementCompatibility(new List<eElementType>(), eElementType.Fire));
	}
}
