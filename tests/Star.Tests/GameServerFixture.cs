using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Galvitia;
using UnityEngine;

/// <summary>
/// Starts the GameServer stand-in on a free port of this machine and points the game at it.
/// </summary>
public static class GameServerFixture
{
	private static string s_Url;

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
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (var client = new TcpClient("127.0.0.1", port))
					{
						break;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(50);
				}
			}
		}
		ProjDepend.SERVER_URL = s_Url;
		return s_Url;
	}

	/// <summary>Sends one request through the game's queue and reads its reply.</summary>
	public static T Send<T>(Func<MeigewwwParam.Callback, MeigewwwParam> request, Func<MeigewwwParam, T> read) where T : class
	{
		T reply = null;
		bool done = false;
		NetworkQueueManager.Request(request(p => { reply = read(p); done = true; }));
		RunUntil(() => done);
		return reply;
	}

	/// <summary>A fresh engine loop and a new player, signed up and logged in.</summary>
	public static PlayerResponseTypes.Signup SignUpAndLogIn(string name)
	{
		EngineLoop.Reset();
		Start();
		string uuid = Guid.NewGuid().ToString();
		var signup = Send(cb => PlayerRequest.Signup(uuid, 1, name, 0, cb), p => PlayerResponse.Signup(p));
		var login = Send(cb => PlayerRequest.Login(uuid, signup.accessToken, 1, "1.0.3", cb), p => PlayerResponse.Login(p));
		NetworkQueueManager.SetSessionId(login.sessionId);
		return signup;
	}

	/// <summary>Runs frames until the condition holds, as replies arrive on wall-clock time.</summary>
	public static void RunUntil(Func<bool> done)
	{
		DateTime limit = DateTime.Now.AddSeconds(20);
		while (!done() && DateTime.Now < limit)
		{
			EngineLoop.Step();
			Thread.Sleep(5);
		}
	}
}
