/*
 * Checks that the battle target marker shows element compatibility. The test starts a battle with
 * two IDs and passes turns through the command button until the acting character is water. It then
 * expects the marker on the fire enemy to be in Weak mode.
 */
using System.Reflection;
using Star;
using Star.UI.Battle;
using UnityEngine;
using Xunit;

public class BattleRuleTests
{
	private const string COMMAND = GameServerFixture.COMMAND;

	// 行動中のキャラ (BattleOrder の先頭)
	private static CharacterHandler Actor(BattleSystem battle)
	{
		// Reads the private m_Order by reflection and calls its GetFrameOwnerAt with 0; a renamed
		// field or method makes this throw rather than fail an assert.
		object order = typeof(BattleSystem).GetField("m_Order", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(battle);
		return (CharacterHandler)order.GetType().GetMethod("GetFrameOwnerAt").Invoke(order, new object[] { 0 });
	}

	// 水のキャラの番に攻撃を火の敵に向けると, ターゲットの印は弱点 (Weak) になる (BattleSystem.UpdateTargetMarker).
	[Fact]
	public void TheTargetMarkerShowsTheElementCompatibilityOfTheCommand()
	{
		BattleSystem battle = GameServerFixture.StartBattle(1100020, 1100010);

		// a turn takes input once the chosen attack's marker is on its target; the fire member's attacks go first, until the water member's turn
		GameServerFixture.RunUntilCommandInput();
		TargetMarker marker = Object.FindObjectOfType<BattleUI>().GetComponentsInChildren<TargetMarker>(true)[0];
		GameServerFixture.RunUntil(() => marker.gameObject.activeInHierarchy);
		// At most three turns are passed. Each one presses and clicks the command, then waits
		// until another character acts with the marker shown and input open again. If no water
		// character acts by then, the water assert fails.
		for (int turn = 0; turn < 3 && Actor(battle).CharaParam.ElementType != eElementType.Water; turn++)
		{
			CharacterHandler actor = Actor(battle);
			GameServerFixture.Call(COMMAND, "OnPointerDownCallBack");
			GameServerFixture.Call(COMMAND, "OnPointerClickCallBack");
			GameServerFixture.RunUntil(() => Actor(battle) != actor && marker.gameObject.activeInHierarchy && GameServerFixture.IsCommandInput());
		}

		Assert.Equal(eElementType.Water, Actor(battle).CharaParam.ElementType);
		// The target is the enemy at the player party's SingleTargetIndex.
		Assert.Equal(eElementType.Fire, battle.EnemyParty.GetMember(battle.PlayerParty.SingleTargetIndex).CharaParam.ElementType);
		Assert.True(marker.gameObject.activeInHierarchy);
		Assert.Equal(TargetMarker.eMode.Weak, marker.Mode);
	}
}
