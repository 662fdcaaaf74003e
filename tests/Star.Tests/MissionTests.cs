using System.Linq;
using Star;
using Xunit;

public class MissionTests
{
	private static IMissionUIData[] Missions()
	{
		return new[] { eMissionCategory.Day, eMissionCategory.Week, eMissionCategory.Unlock, eMissionCategory.Event }
			.SelectMany(c => GameSystem.Inst.MissionMng.GetCategoryToMissionUIData(c).m_Table).ToArray();
	}

	[Fact]
	public void ACompletedMissionIsStoredAndItsRewardGoesToThePresentBox()
	{
		GameServerFixture.SignUpAndLogIn("Alice");

		// the mission list's check marks the log-in mission completed (PreComp), then its complete button claims it
		GameServerFixture.RunUntil(() => Missions().Any(m => m.m_State == eMissionState.PreComp));
		long id = Missions().First(m => m.m_State == eMissionState.PreComp).m_ManageID;
		MissionManager.CompleteMission(id);
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.NoticePresentCount == 4);

		Assert.Equal(4, GameSystem.Inst.UserDataMng.NoticePresentCount);
		GameServerFixture.RunUntil(() => Missions().Single(m => m.m_ManageID == id).m_State == eMissionState.Comp);
		Assert.Equal(eMissionState.Comp, Missions().Single(m => m.m_ManageID == id).m_State);
	}

	// "Clear a quest" (category Unlock) is listed on the third tab of the mission page and claimed there
	[Fact]
	public void AQuestClearMissionIsClaimedOnItsOwnTab()
	{
		const string TAB = "MissionUI/m_TabWindow/m_ButtonParent/m_TabButtonPrefab(Clone)/m_Button#2";
		const string CLAIM = "MissionUI/m_ScrollDay/m_Content/MissionItem(Clone)/m_CompleteButton";
		GameServerFixture.SignUpAndLogIn("Alice");
		// as a won quest's result does (QuestManager), then the town's mission building
		MissionManager.UnlockAction(eXlsMissionSeg.Battle, eXlsMissionBattleFuncType.QuestClear);
		GameSystem.Inst.MissionMng.OpenUI();
		// the manager lets input through once the page is set up and playing in
		GameServerFixture.RunUntil(() => !GameSystem.Inst.InputBlock.IsBlockInput());
		// the selected first tab is listed last: #2 is the third
		GameServerFixture.Tap(TAB);
		// the row shows its reward count, and its bar full (under the rate, which the claim's marks replace)
		UnityEngine.Transform row = GameServerFixture.Find("MissionUI/m_ScrollDay/m_Content/MissionItem(Clone)").transform;
		Assert.Equal("x3", row.Find("Reward/RewardNum").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(row.Find("Rate/Bar").gameObject.activeSelf);
		Assert.Equal(256f, ((UnityEngine.RectTransform)row.Find("Rate/Bar")).sizeDelta.x);
		GameServerFixture.Tap(CLAIM);
		GameServerFixture.RunUntil(() => GameSystem.Inst.UserDataMng.NoticePresentCount == 3);

		Assert.Equal(eMissionState.Comp, Missions().Single(m => m.m_TargetMessage == "Clear a quest").m_State);
	}
}
