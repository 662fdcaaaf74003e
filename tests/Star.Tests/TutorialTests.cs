using System;
using System.Collections.Generic;
using Galvitia;
using Star;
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
	public void ATutorialRedrawReplacesTheDrawItRedoes()
	{
		GameServerFixture.SignUpAndLogIn("Rio");
		string data = EngineLoop.DataFolder;
		GameSystem gs = GameSystem.Inst;

		// The tutorial draw after the story before it, then its redraw from the replay window.
		gs.TutorialMng.SetTutoarialSeq(eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay);
		bool done = false;
		gs.Gacha.Request_GachaPlay(1, GachaDefine.ePlayType.Gem10, (r, m) => done = true);
		GameServerFixture.RunUntil(() => done);
		int held = gs.UserDataMng.UserCharaDatas.Count;
		done = false;
		gs.Gacha.Request_GachaRePlay((r, m) => done = true);
		GameServerFixture.RunUntil(() => done);

		// A later start holds the redraw's ten in place of the first draw's.
		GameServerFixture.LogInAgain(data);
		Assert.Equal(held, GameSystem.Inst.UserDataMng.UserCharaDatas.Count);
	}
}
