using Star;
using UnityEngine;
using Xunit;

public class BattleTargetTests
{
	private const string COMMAND = GameServerFixture.COMMAND;

	[Fact]
	public void TheCommandHitsTheEnemyThatWasTouched()
	{
		// The battle of the first quest: the second enemy is touched until the battle takes it as the target, then the first
		// command is given and the turn plays out until the next command.
		BattleSystem battle = GameServerFixture.StartBattle(1100010);
		GameServerFixture.RunUntilCommandInput();
		GameServerFixture.RunUntil(() =>
		{
			GameServerFixture.Touch("BattleSystem/E1");
			return battle.PlayerParty.SingleTargetIndex == BattleDefine.eJoinMember.Join_2;
		});
		GameServerFixture.Call(COMMAND, "OnPointerDownCallBack");
		GameServerFixture.Call(COMMAND, "OnPointerClickCallBack");
		GameServerFixture.RunUntil(() => !GameServerFixture.IsCommandInput());
		GameServerFixture.RunUntilCommandInput();

		BattlePartyData enemies = battle.EnemyParty;
		Assert.True(enemies.GetMember(BattleDefine.eJoinMember.Join_2).CharaBattle.Param.IsDead());
		Assert.False(enemies.GetMember(BattleDefine.eJoinMember.Join_1).CharaBattle.Param.IsDead());
	}

	[Fact]
	public void TheEnemyTargetsOneOfTheMembersTiedOnTopHate()
	{
		// The first quest's enemy picks its attack's target by rolled hate (the first member gets a bonus of 100). Seed 1744 rolls
		// 539, 803 and 803: the second and third members tie on top, and the AI data's ABC order picks the second of them.
		BattleSystem battle = GameServerFixture.StartBattle(1100010);
		GameServerFixture.RunUntilCommandInput();
		Random.InitState(1744);
		BattleAISolveResult result = BattleAIParser.SolveBattleAI(battle.EnemyParty.GetJoinMembers(true)[0]);

		Assert.Equal(BattleDefine.eJoinMember.Join_2, result.m_TargetJoin);
	}
}
