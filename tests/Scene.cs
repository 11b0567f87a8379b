using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
		UnityEngine.Random.seed = 3;
	}

	public static AdriftGame Game(bool special = false)
	{
		NewPrefs();
		return Start(special, false);
	}

	// Builds and starts a game scene; without waves only what a test puts in play is in play.
	public static AdriftGame Start(bool special, bool waves)
	{
		AdriftGame game = Scenes.BuildGame(special);
		if (!waves)
		{
			game.m_WaveObjects = new GameObject[0];
		}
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

	// Put in play the way the example's spawn action does, then one frame.
	public static T Spawn<T>(AdriftGame game, string kind) where T : MovingObject
	{
		GameObject go = Program.Spawn(game, kind);
		Host.Frame();
		return go.GetComponent<T>();
	}

	public static List<T> All<T>() where T : class
	{
		List<T> found = new List<T>();
		foreach (GameObject go in Host.Objects)
		{
			if (go.GetComponent<T>() != null)
			{
				found.Add(go.GetComponent<T>());
			}
		}
		return found;
	}

	public static int Count(string text)
	{
		return Host.Events.FindAll(e => e == text).Count;
	}

	public static object Get(object obj, string field)
	{
		for (System.Type t = obj.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f.GetValue(obj);
			}
		}
		throw new System.ArgumentException(field);
	}

	// Moves an object to a point, as its own motion would have.
	public static void Place(MovingObject mo, float x, float y)
	{
		mo.transform.position = new Vector3(x, y, mo.transform.position.z);
		mo.SetInitialPosition();
	}

	public static void Finger(bool down, Vector3 world)
	{
		Input.SetMouse(down, Camera.main.WorldToScreenPoint(world));
		Host.Frame();
	}

	public static int Lives(AdriftGame game)
	{
		int lives = 0;
		foreach (GameObject icon in new GameObject[] { game.m_LivesGUI.m_Life_1, game.m_LivesGUI.m_Life_2, game.m_LivesGUI.m_Life_3 })
		{
			lives += icon.active ? 1 : 0;
		}
		return lives;
	}

	public static AudioSource Source(string clip)
	{
		return All<AudioSource>().Find(a => a.clip.name == clip);
	}
}
