using Star;
using UnityEngine;
using Xunit;

public class TownBuildTests
{
	// A start in a scene other than the title: GameSystem prepares and logs in with the save in the data folder.
	private static UserDataManager StartGame(string data)
	{
		EngineLoop.Reset();
		EngineLoop.DataFolder = data;
		// a new process: the town's owned facilities not read from the GameServer yet
		UserTownObjectData.SetConnect(false);
		GameServerFixture.Start();
		EngineLoop.RegisterScene("Town", () => new GameObject("GameSystem").AddComponent<GameSystem>());
		EngineLoop.LoadFirstScene("Town");
		GameServerFixture.RunUntil(() => GameSystem.Inst != null && GameSystem.Inst.IsAvailable());
		return GameSystem.Inst.UserDataMng;
	}

	// The town's own setup, in the order its builder makes it.
	internal static void EnterTown()
	{
		GameObject town = new GameObject("TownBuilder");
		ObjectResourceManager.SetUpManager(town);
		UserDataUtil.LinkUpUtil();
		TownNetComManager.SetUpManager(town, false);
		FieldMapManager.CheckWakeUpObject(town);
		GameServerFixture.RunUntil(() => TownNetComManager.IsSetUp() && FieldMapManager.IsSetUp());
	}

	[Fact]
	public void AnAreaBuiltInTheTownTutorialIsFreeAGoldMineAfterItIsChargedAsShownAndBothAreReadBackOnTheNextStart()
	{
		string data = System.IO.Directory.CreateTempSubdirectory().FullName;
		UserDataManager user = StartGame(data);
		long gold = user.UserData.Gold;

		EnterTown();
		int area = TownUtility.MakeBuildAreaID(1, 0), content = TownUtility.MakeBuildContentID(area), mine = TownUtility.MakeBuildPointID(1, 1);
		// A new player is in the town's tutorial: its build windows show a build at no cost.
		TutorialManager tutorial = GameSystem.Inst.TutorialMng;
		tutorial.CalcTownTutorialStep();
		Assert.True(tutorial.IsTownTutorial());
		FieldMapManager.AddTownBuildObject(area, 201, -1);
		GameServerFixture.RunUntil(() => user.UserTownData.GetBuildObjectDataAtBuildPointIndex(content) != null);
		Assert.Equal(gold, user.UserData.Gold);

		// The town's tips seen, the tutorial is over and a build costs what the master data says.
		foreach (eTutorialTipsListDB tip in new[] { eTutorialTipsListDB.Town_001, eTutorialTipsListDB.Town_002, eTutorialTipsListDB.Town_003, eTutorialTipsListDB.Town_004 })
		{
			bool opened = false, seen = false;
			tutorial.OpenTipsWindow(tip, () => seen = true, () => opened = true);
			GameServerFixture.RunUntil(() => opened);
			GameServerFixture.Tap("GameSystem/m_TutorialTipsUI/m_CloseButton");
			GameServerFixture.RunUntil(() => seen);
		}
		Assert.Equal(TutorialManager.eTownTutorialStep.None, tutorial.CalcTownTutorialStep());
		FieldMapManager.AddTownBuildObject(mine, 101, -1);
		// The build map takes the mine in once the town layout with it has been stored.
		GameServerFixture.RunUntil(() => user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine) != null && FieldMapManager.GetBuildState(user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ManageID) != null);
		long shown = TownUtility.GetTownObjectLevelUpConfirm(101, 1, TownDefine.eTownLevelUpConditionCategory.Gold);
		Assert.Equal(gold - shown, user.UserData.Gold);

		user = StartGame(data);
		Assert.Equal(201, user.UserTownData.GetBuildObjectDataAtBuildPointIndex(content).m_ObjID);
		Assert.Equal(101, user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ObjID);
		Assert.Equal(gold - shown, user.UserData.Gold);
	}

	[Fact]
	public void ALevelUpStartedAfterARestartRaisesTheLevelThatTheNextStartShows()
	{
		string data = System.IO.Directory.CreateTempSubdirectory().FullName;
		UserDataManager user = StartGame(data);
		EnterTown();
		int mine = TownUtility.MakeBuildPointID(1, 1);
		FieldMapManager.AddTownBuildObject(mine, 101, -1);
		GameServerFixture.RunUntil(() => user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine) != null && FieldMapManager.GetBuildState(user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ManageID) != null);
		long id = user.UserTownData.GetBuildObjectDataAtBuildPointIndex(mine).m_ManageID;

		// The town, entered again, reads the owned facilities anew; the level-up's Yes, then a touch when the wait is over.
		StartGame(data);
		EnterTown();
		int level = UserTownUtil.GetTownObjData(id).Lv;
		FieldMapManager.ChangeTownBuildLevelWait(mine, id, false);
		bool done = false;
		FieldMapManager.ActiveBuildObject(id, false, ok => done = true);
		GameServerFixture.RunUntil(() => done);

		StartGame(data);
		Assert.Equal(level + 1, UserTownUtil.GetTownObjData(id).Lv);
	}
}
