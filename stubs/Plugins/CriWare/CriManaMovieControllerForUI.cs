// Stand-in for CriWare's CriManaMovieControllerForUI: the UI movie component that owns a CriMana.Player and updates it each frame.
using UnityEngine;

public class CriManaMovieControllerForUI : MonoBehaviour
{
	public CriMana.Player player { get; private set; }

	private void Awake()
	{
		player = new CriMana.Player();
	}

	private void Update()
	{
		player.Update();
	}

	private void OnDestroy()
	{
		player.Dispose();
	}

	public void Play()
	{
		player.Start();
	}

	public void Stop()
	{
		player.Stop();
	}

	public void Pause(bool sw)
	{
		player.Pause(sw);
	}
}
