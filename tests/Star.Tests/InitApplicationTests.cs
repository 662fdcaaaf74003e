/*
 * Checks that the InitApplication scene stays active for the first 25 steps and has switched to
 * Title after 10 more, with its InitApplication component gone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InitApplicationTests
{
	[Fact]
	public void WaitsOneSecondThenLoadsBuildIndexOne()
	{
		EngineLoop.Reset();
		EngineLoop.RegisterScene("InitApplication", () => new GameObject("Init").AddComponent<InitApplication>());
		EngineLoop.RegisterScene("Title", () => new GameObject("Title"));
		// The engine is reset and only these two scenes are registered, so Title is the scene
		// loaded next.
		EngineLoop.LoadFirstScene(null);

		EngineLoop.Step(25);
		Assert.Equal("InitApplication", SceneManager.GetActiveScene().name);

		EngineLoop.Step(10);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.Null(Object.FindObjectOfType<InitApplication>());
	}
}
