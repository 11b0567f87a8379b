using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs frames of the example's scenes for the tests, with a fresh PlayerPrefs file each time.
/// </summary>
public static class Scene
{
	public static void NewPrefs()
	{
		string path = Path.Combine(Path.GetTempPath(), "adrift-test-" + System.Guid.NewGuid().ToString("N") + ".txt");
		System.Environment.SetEnvironmentVariable("ADRIFT_PREFS", path);
		PlayerPrefs.Load();
	}

	public static AdriftGame Game(bool special = false)
	{
		NewPrefs();
		UnityEngine.Random.seed = 3;
		AdriftGame game = Scenes.BuildGame(special);
		Run(0.05f);
		return game;
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
		{
			Host.Frame();
		}
	}

	// Frames until the condition holds; fails after the given seconds.
	public static void Until(System.Func<bool> done, float seconds)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < seconds * 60, "not reached in " + seconds + " s");
			Host.Frame();
		}
	}

	public static T Spawn<T>(AdriftGame game, string kind) where T : MovingObject
	{
		GameObject go = game.AddObjectToScene(Scenes.Prefabs[kind], Vector3.zero);
		Host.Frame();
		return go.GetComponent<T>();
	}
}
