/*
 * Starts one debug screen component alone in a scene named Debug and calls its button handlers
 * directly. The tests cover local notification IDs saved to PlayerPrefs, the push notification
 * window and log, and the GUI toggle of DebugDisplay. StartScene gives each test a reset engine
 * and its own temporary data folder, steps one frame, and returns the component found in the
 * scene.
 */
using Star;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugSceneTests
{
	private static T StartScene<T>() where T : MonoBehaviour
	{
		EngineLoop.Reset();
		EngineLoop.DataFolder = System.IO.Directory.CreateTempSubdirectory().FullName;
		EngineLoop.RegisterScene("Debug", () => new GameObject(typeof(T).Name).AddComponent<T>());
		EngineLoop.LoadFirstScene("Debug");
		EngineLoop.Step();
		return Object.FindObjectOfType<T>();
	}

	private static void Type(Component main, string field, string text)
	{
		// Looks up field + "/m_InputField" under the main object; a missing child makes Find
		// return null and this line throws.
		main.transform.Find(field + "/m_InputField").GetComponent<InputField>().text = text;
	}

	[Fact]
	public void LocalNotificationDebugSchedulesAndCancelsTheTypedId()
	{
		LocalNotificationDebugMain main = StartScene<LocalNotificationDebugMain>();
		Type(main, "m_NoticeID", "7");
		Type(main, "m_ReceiveSecond", "60");
		Type(main, "m_NoticeTitle", "Stamina");
		Type(main, "m_NoticeMessage", "Full");

		main.OnClickRegisterButton();
		// An ID, seconds, a title and a message were typed, but only the ID shows in the saved
		// list.
		Assert.Equal("[7]", PreviewLabs.PlayerPrefs.GetString("LocalNotificationIds"));

		main.OnClickUnregisterButton();
		Assert.Equal("[]", PreviewLabs.PlayerPrefs.GetString("LocalNotificationIds"));
	}

	[Fact]
	public void PushNotificationDebugOpensItsWindowAndLogsTheDevicesRegistrationId()
	{
		PushNotificationDebugMain main = StartScene<PushNotificationDebugMain>();
		GameObject window = main.transform.Find("m_Window").gameObject;
		// The window is turned off first, so its being on afterwards comes from the button.
		window.SetActive(false);

		main.OnClickRegisterUnregisterButton();
		main.OnClickUpdateLog();

		Assert.True(window.activeSelf);
		Assert.Equal("Unregister", main.transform.Find("m_RegisterUnregisterButtonText").GetComponent<Text>().text);
		Assert.StartsWith("Your registration Id is = ", main.transform.Find("m_Log").GetComponent<Text>().text);
	}

	[Fact]
	public void DebugDisplayButtonTurnsTheLogPanelOffInTheNextGuiPass()
	{
		DebugDisplay display = StartScene<DebugDisplay>();
		Assert.True(display.m_IsFlg);

		// The label press takes effect during the next step, so the flag is read only after it.
		GUI.Press("debug.log on/off");
		EngineLoop.Step();

		Assert.False(display.m_IsFlg);
	}
}
