/*
 * Checks that push settings sent with Request_SetPushNotification shape what the following log-in
 * reply does. The first test reads the locally scheduled notices in
 * AndroidJavaClass.Notifications. The second reads flags that the reply restores after they were
 * all cleared locally.
 */
using System;
using Star;
using UnityEngine;
using Xunit;

public class NotificationTests
{
	[Fact]
	public void LogInRegistersThePushTokenAndEachStaminaReplyReplacesTheStaminaFullNotice()
	{
		GameServerFixture.SignUpAndLogIn("Nora");
		GameSystem game = GameSystem.Inst;
		bool done = false;
		GameServerFixture.RunUntil(() => SingletonMonoBehaviour<PushNotificationService>.Inst.isRegist);
		Assert.True(SingletonMonoBehaviour<PushNotificationService>.Inst.isRegist);

		// the menu page's stamina-full switch alone (the others the other way), then the next player reply (a log-in's) schedules the notice
		foreach (bool on in new[] { true, false })
		{
			// Setting every flag to the opposite first isolates StaminaFull: when on is false,
			// every other flag is set, so the notice must still be absent.
			game.NotificationCtrl.SetPushFlagsAll(!on);
			game.NotificationCtrl.SetPushFlag(NotificationController.ePush.StaminaFull, on);
			done = false;
			game.NotificationCtrl.Request_SetPushNotification(() => done = true);
			GameServerFixture.RunUntil(() => done);
			done = false;
			game.LoginManager.Request_Login(null, (p, r) => done = true);
			GameServerFixture.RunUntil(() => done);
			EngineLoop.Step(30);
			Assert.Equal(on, AndroidJavaClass.Notifications.ContainsKey(NotificationController.ID_StaminaFull));
			if (on)
			{
				long left = (long)game.UserDataMng.UserData.Stamina.GetTimeToCompleteRecovery().TotalSeconds;
				// Element 1 is in milliseconds, so it is divided by 1000; with 600 s left, any
				// value from 597 to 603 passes.
				Assert.InRange((long)AndroidJavaClass.Notifications[NotificationController.ID_StaminaFull][1] / 1000, left - 3, left + 3);
			}
		}
	}

	// the page's "All notifications" switch (ForUIFlag) comes back from the log-in's flagUi, apart from the News switch (flagPush)
	[Fact]
	public void TheAllSwitchIsKeptOverALogInWithNewsOff()
	{
		GameServerFixture.SignUpAndLogIn("Olga");
		NotificationController ctrl = GameSystem.Inst.NotificationCtrl;
		ctrl.SetPushFlag(NotificationController.ePush.ForUIFlag, true);
		ctrl.SetPushFlag(NotificationController.ePush.InfoFromMng, false);
		bool done = false;
		ctrl.Request_SetPushNotification(() => done = true);
		GameServerFixture.RunUntil(() => done);
		// Clearing all flags locally means the asserted values can come only from the log-in's
		// reply.
		ctrl.SetPushFlagsAll(false);
		done = false;
		GameSystem.Inst.LoginManager.Request_Login(null, (p, r) => done = true);
		GameServerFixture.RunUntil(() => done);

		Assert.True(ctrl.GetPushFlag(NotificationController.ePush.ForUIFlag));
		Assert.False(ctrl.GetPushFlag(NotificationController.ePush.InfoFromMng));
	}
}
