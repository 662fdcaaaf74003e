using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Galvitia;
using Star;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the GameServer stand-in on a free port of this machine and points the game at it, and runs the game as
/// the Player does: its scenes and scene data, GameSystem's own sign-up and log-in, and its tap and call commands.
/// </summary>
public static class GameServerFixture
{
	private static string s_Url;
	public const string COMMAND = "BattleUI/m_CommandSet/m_Parent/m_CommandButtonPrefab(Clone)#2";

	public static string Start()
	{
		if (s_Url == null)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var thread = new Thread(() => GameServer.Program.Main(new[] { port.ToString() })) { IsBackground = true };
			thread.Start();
			s_Url = "http://127.0.0.1:" + port + "/";
			// until it listens, however busy the machine; no connection while HttpListener.Start builds its listener,
			// which a connection then crashes
			RunUntil(() => Array.Exists(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(), e => e.Port == port),
				"the GameServer listening");
		}
		ProjDepend.SERVER_URL = s_Url;
		return s_Url;
	}

	/// <summary>
	/// A fresh engine loop and save folder, and a new player signed up and logged in as the title and the sign-up
	/// screen do it: GameSystem in the title scene, the title's preparation, LoginManager's sign-up and log-in, then
	/// the quests, chapters and missions.
	/// </summary>
	public static PlayerResponseTypes.Signup SignUpAndLogIn(string name)
	{
		// a new device: no settings saved (the save file's name is fixed for the process)
		LocalSaveData.Inst.ResetSave();
		GameSystem gameSystem = StartGameSystem("Title", System.IO.Directory.CreateTempSubdirectory().FullName);
		gameSystem.PrepareNetwork();
		RunUntil(() => gameSystem.IsCompletePrepareNetowrk());
		gameSystem.PrepareAssetBundles();
		RunUntil(() => gameSystem.IsCompletePrepareAssetBundles());
		gameSystem.PrepareDatabase();
		RunUntil(() => gameSystem.IsCompletePrepareDatabase());

		PlayerResponseTypes.Signup signup = null;
		gameSystem.LoginManager.Request_Signup(name, string.Empty, (p, ret) => signup = ret);
		RunUntil(() => signup != null);
		bool done = false;
		gameSystem.LoginManager.Request_Login((p, ret) => { }, (p, ret) => done = true);
		RunUntil(() => done);
		done = false;
		gameSystem.QuestMng.Request_QuestGetAll(() => gameSystem.QuestMng.Request_QuestChapterGetAll(() => done = true, true), true);
		RunUntil(() => done);
		gameSystem.MissionMng.Prepare();
		RunUntil(() => gameSystem.MissionMng.IsDonePrepare());
		// the save file's name is fixed for the process: each player's device keeps its own copy
		System.IO.File.Copy(AccessSaveFile(), System.IO.Path.Combine(EngineLoop.DataFolder, "access"), true);
		return signup;
	}

	/// <summary>
	/// A second start on the save folder of a player signed up before: GameSystem's own log-in in a scene past the
	/// title, GameSystem alone or the Player's scene of that name (a debug scene that holds its own GameSystem).
	/// </summary>
	public static void LogInAgain(string dataFolder, string scene = null)
	{
		System.IO.File.Copy(System.IO.Path.Combine(dataFolder, "access"), AccessSaveFile(), true);
		GameSystem gameSystem = StartGameSystem(scene ?? "Town", dataFolder, scene == null);
		RunUntil(() => gameSystem.IsAvailable());
	}

	/// <summary>A new player's save with the quest open, as the quest building's start leaves it (the quests before it won first), and the battle debug scene that fights it.</summary>
	public static BattleSystem StartBattle(int questID, params int[] won)
	{
		SignUpAndLogIn("Alice");
		string save = EngineLoop.DataFolder;
		foreach (int id in won)
		{
			ClearQuest(id);
		}
		FetchQuests();
		QuestDefine.eReturnLogAdd? added = null;
		GameSystem.Inst.QuestMng.Request_QuestLogAdd(false, questID, -1, GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID, -1, (r, message) => added = r);
		RunUntil(() => added != null);
		LogInAgain(save, "BattleDebug");
		return UnityEngine.Object.FindObjectOfType<BattleSystem>();
	}

	/// <summary>The quest won as its battle leaves it: the quests fetched as the quest screen lists them, its log added, then its success sent with the first party.</summary>
	public static void ClearQuest(int questID)
	{
		QuestManager quests = GameSystem.Inst.QuestMng;
		long partyMngID = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[0].MngID;
		FetchQuests();
		QuestDefine.eReturnLogAdd? added = null;
		quests.Request_QuestLogAdd(false, questID, -1, partyMngID, -1, (r, message) => added = r);
		RunUntil(() => added != null);
		quests.GetResult().m_QuestID = questID;
		quests.GetResult().m_ClearRank = QuestDefine.eClearRank.Star1;
		bool cleared = false;
		quests.Request_QuestSuccess(new BattlePartyData(BattleDefine.ePartyType.Player, new[] { 0, 1, 2 }) { PartyMngID = partyMngID }, (p, r) => cleared = true);
		RunUntil(() => cleared);
	}

	// the player's quests fetched as the quest screen lists them, those that the wins so far open
	private static void FetchQuests()
	{
		bool done = false;
		GameSystem.Inst.QuestMng.Request_QuestGetAll(() => done = true);
		RunUntil(() => done);
	}

	private static string AccessSaveFile()
	{
		return (string)typeof(AccessSaveData).GetField("SaveFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	private static GameSystem StartGameSystem(string scene, string dataFolder, bool alone = true)
	{
		EngineLoop.Reset();
		EngineLoop.DataFolder = dataFolder;
		// a new process: no mission manager yet, no party command awaiting its reply, the schedule clock not in debug,
		// and no bundle load or download under way
		MissionManager.Inst = null;
		typeof(FldComPartyScript).GetField("m_CmdRefCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new int[(int)FldComPartyScript.eCmd.Max]);
		ScheduleTimeUtil.m_DebugSetUp = ScheduleTimeUtil.m_MainDebug = false;
		ScheduleTimeUtil.m_DebugSpeed = 1f;
		ScheduleTimeUtil.ms_BackTimeKey = 0;
		foreach (string counter in new[] { "m_currentLoadCount", "m_currentDownloadCount" })
		{
			typeof(Galvitia.AssetBundles.AssetBundleWWW).GetField(counter, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		}
		Start();
		// the Player's scenes, and GameSystem and the billing with what the title scene file holds for them
		PlayerProgram("RegisterScenes");
		EngineLoop.Companions = mb => PlayerProgram("AddCompanions", mb);
		if (alone)
		{
			EngineLoop.RegisterScene(scene, () => PlayerProgram("Build", "Title", new[] { "GameSystem", "InAppPurchaser" }));
		}
		EngineLoop.LoadFirstScene(scene);
		RunUntil(() => GameSystem.Inst != null && GameSystem.Inst.LoginManager != null);
		return GameSystem.Inst;
	}

	/// <summary>Taps the object at the path as the Player's tap does, and runs a frame.</summary>
	public static void Tap(string path)
	{
		PlayerProgram("Tap", path);
	}

	/// <summary>Calls a callback that a scene file would wire ("Method" or "Method N") as the Player's call does, and runs a frame.</summary>
	public static void Call(string path, string methodAndArg)
	{
		PlayerProgram("Call", path, methodAndArg);
	}

	/// <summary>A finger on the collider at the path as the Player's touch puts it, so the game's own touch code picks what is under it.</summary>
	public static void Touch(string path)
	{
		PlayerProgram("TouchAt", path, 1);
	}

	/// <summary>A finger put on the screen and lifted, for screens that close on any touch.</summary>
	public static void TouchScreen()
	{
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
		{
			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100f, 100f), phase = phase });
			EngineLoop.Step();
		}
		Input.SetTouches();
		EngineLoop.Step();
	}

	/// <summary>Runs frames until something is active at the path and its screen takes input.</summary>
	public static void RunUntilShown(string path)
	{
		RunUntil(() => IsReady(path), "ready at " + path);
	}

	/// <summary>Whether the battle waits for the player's command: its first command button takes a press.</summary>
	public static bool IsCommandInput()
	{
		return IsReady(COMMAND) && Find(COMMAND).transform.Find("m_Button").GetComponent<Star.UI.CustomButton>().IsEnableInput;
	}

	public static void RunUntilCommandInput()
	{
		RunUntil(IsCommandInput, "the battle's command input");
	}

	/// <summary>The command at COMMAND, pressed until the battle takes it, then the next command input.</summary>
	public static void UseCommand()
	{
		RunUntil(() =>
		{
			Call(COMMAND, "OnPointerDownCallBack");
			Call(COMMAND, "OnPointerClickCallBack");
			return !IsCommandInput();
		});
		RunUntilCommandInput();
	}

	/// <summary>The active object at the path ("PATH#N": the Nth of those sharing it), as the Player's commands find it.</summary>
	public static GameObject Find(string path)
	{
		return (GameObject)PlayerProgram("Find", path);
	}

	/// <summary>Whether something is active at the path and its screen takes input.</summary>
	public static bool IsReady(string path)
	{
		GameObject go;
		try
		{
			go = Find(path);
		}
		catch (ArgumentException)
		{
			return false;
		}
		Star.UI.MenuUIBase menu = go.GetComponentInParent<Star.UI.MenuUIBase>();
		Star.UI.CustomButtonGroup buttons = menu == null ? null : menu.GetComponent<Star.UI.CustomButtonGroup>();
		return (menu == null || buttons != null && buttons.IsEnableInput) && !GameSystem.Inst.InputBlock.IsBlockInput();
	}

	private static object PlayerProgram(string method, params object[] args)
	{
		try
		{
			return typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}

	/// <summary>
	/// Runs frames until the condition holds, as replies arrive on wall-clock time. Only a hang reaches the limit, however
	/// busy the machine, and it fails the test with what was waited for.
	/// </summary>
	public static void RunUntil(Func<bool> done, [CallerArgumentExpression("done")] string what = null)
	{
		DateTime limit = DateTime.Now.AddMinutes(5);
		while (!done())
		{
			Assert.True(DateTime.Now < limit, "still waiting after 5 minutes for " + what);
			EngineLoop.Step();
			Thread.Sleep(5);
		}
	}
}
