using System;
using System.IO;
using Star;
using UnityEngine;
using Xunit;

public class BattleTargetTests
{
	[Fact]
	public void TheCommandHitsTheEnemyThatWasTouched()
	{
		// A save with the first quest open, as the quest building's start leaves it.
		string data = Directory.CreateTempSubdirectory().FullName;
		EngineLoop.Reset();
		EngineLoop.DataFolder = data;
		string url = GameServerFixture.Start();
		EngineLoop.RegisterScene("Quest", () => new GameObject("GameSystem").AddComponent<GameSystem>());
		EngineLoop.LoadFirstScene("Quest");
		GameServerFixture.RunUntil(() => GameSystem.Inst != null && GameSystem.Inst.IsAvailable());
		bool added = false;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, 1100010, -1, GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID, -1, (ret, msg) => added = true);
		GameServerFixture.RunUntil(() => added);

		// The battle debug scene fights it: the second enemy is touched, then the first command is given.
		EngineLoop.Reset();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		Console.SetIn(new StringReader("run 900\ntouch BattleSystem/E1\n"
			+ "call BattleUI/m_CommandSet/m_Parent/m_CommandButtonPrefab(Clone)#2 OnPointerDownCallBack\n"
			+ "call BattleUI/m_CommandSet/m_Parent/m_CommandButtonPrefab(Clone)#2 OnPointerClickCallBack\nrun 400\nquit\n"));
		Console.SetOut(TextWriter.Null);
		try
		{
			Program.Main(new[] { "--scene", "BattleDebug", "--server", url, "--data", data });
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}

		BattlePartyData enemies = UnityEngine.Object.FindObjectOfType<BattleSystem>().EnemyParty;
		Assert.True(enemies.GetMember(BattleDefine.eJoinMember.Join_2).CharaBattle.Param.IsDead());
		Assert.False(enemies.GetMember(BattleDefine.eJoinMember.Join_1).CharaBattle.Param.IsDead());
	}
}
