/*
 * Builds a bare Town scene with three sphere colliders and feeds one touch through InputTouch. It
 * then checks the single-tap trigger and the layer-masked hit of Helper.CheckFieldTouch.
 */
using Star;
using UnityEngine;
using Xunit;

public class TownTouchTests
{
	private static void Ball(string name, Vector3 position, string layer)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		go.layer = LayerMask.NameToLayer(layer);
		go.AddComponent<SphereCollider>();
	}

	[Fact]
	public void ATapIsReadAndTheFieldRayFindsTheTopObjectOfTheTownLayer()
	{
		EngineLoop.Reset();
		EngineLoop.RegisterScene("Town", () =>
		{
			Ball("Roof", new Vector3(2f, 1f, 3f), "TownObject");
			Ball("Ground", new Vector3(2f, -2f, 3f), "TownObject");
			Ball("Cloud", new Vector3(2f, 6f, 3f), "Default");
		});
		EngineLoop.LoadFirstScene("Town");
		Star.InputTouch.Create();
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(300f, 200f), phase = phase });
			Star.InputTouch.Inst.Update();
		}
		Input.SetTouches();
		Vector2 pos;
		Assert.True(Star.InputTouch.Inst.DetectTriggerOfSingleTouch(out pos));
		Assert.Equal(new Vector2(300f, 200f), pos);

		RaycastHit hit;
		// (2, 0, 3) lies under all three balls; Cloud is highest but on Default, so the mask
		// leaves Roof, which sits above Ground.
		Assert.True(Helper.CheckFieldTouch(out hit, new Vector3(2f, 0f, 3f), LayerMask.GetMask("TownObject")));
		Assert.Equal("Roof", hit.transform.name);
		// At x -4 no ball is near the point, so nothing is hit.
		Assert.False(Helper.CheckFieldTouch(out hit, new Vector3(-4f, 0f, 3f), LayerMask.GetMask("TownObject")));
	}
}
