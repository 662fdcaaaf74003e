using System;
using System.Collections.Generic;
using System.Linq;
using Galvitia;
using Star;
using Star.UI.GachaSelect;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void ANewPlayersTutorialStepIsKeptByTheServerUntilItIsFinished()
	{
		// Sign-up, then the log-in that follows it, as the sign-up screen does: the step stays at the present box.
		GameServerFixture.SignUpAndLogIn("Tia");
		GameSystem gs = GameSystem.Inst;
		TutorialManager tutorial = gs.TutorialMng;
		bool done;
		Assert.Equal(eTutorialSeq.SignupComplete_NextIsPresentGet, tutorial.GetTutoarialSeq());

		// Receiving the sign-up presents moves it on, and a new log-in gets that step back.
		done = false;
		gs.PresentMng.Request_GetPresentList(e => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		gs.PresentMng.Request_Get(gs.PresentMng.GetPresentList().ConvertAll(d => d.m_MngID), e => done = true);
		GameServerFixture.RunUntil(() => done);
		done = false;
		gs.LoginManager.Request_Login(null, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.Equal(eTutorialSeq.PresentGot_NextIsADVGachaPrevPlay, tutorial.GetTutoarialSeq());

		// The end of the tutorial is stored: a later log-in counts it finished.
		done = false;
		tutorial.Request_TutorialFinish(() => done = true);
		GameServerFixture.RunUntil(() => done);
		tutorial.SetTutoarialSeq(eTutorialSeq.SignupComplete_NextIsPresentGet);
		done = false;
		gs.LoginManager.Request_Login(null, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		Assert.True(tutorial.IsFinishedTutorialSeq());
	}

	[Fact]
	public void ATutorialRedrawReplacesTheDrawItRedoesAndKeepingItMakesTheParty()
	{
		GameServerFixture.SignUpAndLogIn("Rio");
		string data = EngineLoop.DataFolder;
		GameSystem gs = GameSystem.Inst;

		// After the story before it, the summon offers the tutorial draw alone: the ten-draw.
		gs.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
		bool done = false;
		gs.Gacha.Request_GachaGetAll((w, r) => done = true);
		GameServerFixture.RunUntil(() => done);
		Gacha.GachaData gacha = Assert.Single(gs.Gacha.GetGachaList());
		Assert.False(GachaUtility.IsEnablePlayGem1(gacha) || GachaUtility.IsExistPlayUnlimitedGem(gacha) || GachaUtility.IsExistPlayItem(gacha));
		// its button shows the free label (a cost of 0)
		var multi = new GachaSelectUI.UIGachaData(gacha).m_ButtonDatas[(int)GachaSelectUI.eCostPattern.Multi];
		Assert.True(multi.m_Exist && multi.m_CostNum == 0);

		// The tutorial draw, then its redraw from the replay window.
		done = false;
		gs.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r, m) => done = true);
		GameServerFixture.RunUntil(() => done);
		int held = gs.UserDataMng.UserCharaDatas.Count;
		done = false;
		gs.Gacha.Request_GachaRePlay((r, m) => done = true);
		GameServerFixture.RunUntil(() => done);
		// the redraw's ten in place of the first draw's, as the GameServer holds them
		Assert.Equal(held, gs.UserDataMng.UserCharaDatas.Count);
		List<UserCharacterData> redrawn = gs.UserDataMng.UserCharaDatas.GetRange(gs.UserDataMng.UserCharaDatas.Count - 10, 10);

		// Keeping it makes the first party and the field party of the redraw's characters, one of each name.
		done = false;
		gs.TutorialMng.Request_TutorialPartySet(() => done = true);
		GameServerFixture.RunUntil(() => done);

		// A later start holds the redraw's ten in place of the first draw's, and that party.
		GameServerFixture.LogInAgain(data);
		UserDataManager mng = GameSystem.Inst.UserDataMng;
		Assert.Equal(held, mng.UserCharaDatas.Count);
		List<long> party = mng.UserBattlePartyDatas[0].GetAvailableMemberMngIDs();
		Assert.Equal(redrawn.ConvertAll(c => c.Param.NamedType).Distinct().Count(), party.Count);
		Assert.All(party, id => Assert.Contains(redrawn, c => c.MngID == id));
		Assert.Equal(party.Count, party.Select(id => mng.GetUserCharaData(id).Param.NamedType).Distinct().Count());
		Assert.Equal(party, mng.UserFieldChara.GetRoomInCharaManageID().Where(id => id != -1));
	}
}
