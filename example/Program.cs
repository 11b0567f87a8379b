/*
 * Drives the game's scripts from the command line. Main builds the named scene through Scenes,
 * runs one frame and reports, then performs each action in turn and reports after each one.
 * Perform turns an action into simulated input, a message to the scene's script or a broadcast,
 * and then advances frames with Frames. Frames prints host events and newly shown texts, and swaps
 * in any level a script asked to load. s_Script is reset by Open whenever a scene is built, so
 * actions after a level change act on the new scene.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs a scene as the engine would, 60 frames a second, performs the actions in order and prints
/// what a player would see and hear.
///   dotnet run --project example -- SCENE ACTION...
/// SCENE: menus, game, bonus or leaderboard. ACTION: wait:SECONDS, spawn:KIND, touch:X,Y[;X,Y...]
/// (world units at depth 0), press:METHOD, toggle:NAME (a toggle button), slide:NAME=VALUE (a slider),
/// pause, resume, shield, quit.
/// </summary>
public static class Program
{
	/// <summary>
	/// The object that carries the current scene's script; Open replaces it on every scene build.
	/// </summary>
	static GameObject s_Script;
	/// <summary>
	/// Each text is printed as an event only once, on the first frame it is active with non-empty
	/// text outside a list row.
	/// </summary>
	static HashSet<SpriteText> s_TextsSeen = new HashSet<SpriteText>();

	public static int Main(string[] args)
	{
		// With no arguments, this prints usage and the spawnable kinds, which BuildGameKinds gets
		// by building a game scene.
		if (args.Length == 0)
		{
			System.Console.WriteLine("usage: SCENE [wait:S] [spawn:KIND] [touch:X,Y;X,Y] [press:METHOD] [toggle:NAME] [slide:NAME=VALUE] [pause] [resume] [shield] [quit]");
			System.Console.WriteLine("kinds: " + string.Join(", ", BuildGameKinds()));
			return 1;
		}
		// A fixed seed makes Random.Range and Random.value repeat the same sequence each run, so
		// wave contents and speeds can be compared between runs.
		Random.seed = 1;
		Open(args[0]);
		Frames(1);
		Report();
		for (int i = 1; i < args.Length; i++)
		{
			System.Console.WriteLine("> " + args[i]);
			Perform(args[i]);
			Report();
		}
		return 0;
	}

	// Builds the level's scene and returns the object that carries its script.
	public static GameObject Open(string level)
	{
		s_Script = Scenes.Build(level);
		System.Console.WriteLine("scene " + level);
		return s_Script;
	}

	/// <summary>
	/// Builds the game scene only to fill Scenes.Prefabs, whose keys are the names that spawn
	/// accepts.
	/// </summary>
	static IEnumerable<string> BuildGameKinds()
	{
		Scenes.BuildGame(false);
		return Scenes.Prefabs.Keys;
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse with a dot whatever the machine's locale.
	/// </summary>
	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public static void Perform(string action)
	{
		// Splitting into at most two parts keeps any later colons in the argument. An action with
		// no colon gets an empty argument.
		string[] parts = action.Split(new char[] { ':' }, 2);
		string arg = parts.Length > 1 ? parts[1] : "";
		switch (parts[0])
		{
		case "wait":
			// At 60 frames a second, wait:1.5 runs 90 frames, while wait:0.005 rounds to 0 frames.
			Frames(Mathf.RoundToInt(Number(arg) * 60));
			break;
		case "spawn":
			Spawn(s_Script.GetComponent<AdriftGame>(), arg);
			Frames(1);
			break;
		case "touch":
			// touch:0,0;1,2 holds the button down for one frame at each point in turn. It then
			// releases at the last point and runs two more frames, so the game's release handling
			// gets a frame.
			foreach (string point in arg.Split(';'))
			{
				string[] xy = point.Split(',');
				// The game reads screen pixels through Input.mousePosition, so world points at
				// depth 0 are projected by the main camera first.
				Input.SetMouse(true, Camera.main.WorldToScreenPoint(new Vector3(Number(xy[0]), Number(xy[1]), 0)));
				Frames(1);
			}
			Input.SetMouse(false, Input.mousePosition);
			Frames(2);
			break;
		case "press":
			s_Script.SendMessage(arg);
			Frames(1);
			break;
		case "toggle":
			// The state is flipped before the message is sent, so the script reads the new state,
			// as after a real click.
			GameObject.Find(arg).GetComponent<UIStateToggleBtn>().ToggleState();
			s_Script.SendMessage(Scenes.Controls[arg]);
			Frames(1);
			break;
		case "slide":
			string[] slide = arg.Split('=');
			// For example, slide:MusicSlider=0.5 sets the slider, then sends MusicSliderChanged,
			// the method Scenes recorded for that name.
			GameObject.Find(slide[0]).GetComponent<UISlider>().Value = Number(slide[1]);
			s_Script.SendMessage(Scenes.Controls[slide[0]]);
			Frames(1);
			break;
		case "pause":
		case "resume":
			Host.Broadcast("OnApplicationPause", parts[0] == "pause");
			Frames(1);
			break;
		case "shield":
			s_Script.GetComponent<AdriftGame>().GetShield().SetShieldState(true);
			Frames(1);
			break;
		case "quit":
			// No frame runs after quit; only the broadcast's handlers react.
			Host.Broadcast("OnApplicationQuit");
			break;
		default:
			throw new System.ArgumentException("unknown action " + action);
		}
	}

	// Puts an object in play as a wave would: a portolet rises from the bottom toward the
	// abductor, a mech or mine starts high, a meteor is launched.
	public static GameObject Spawn(AdriftGame game, string kind)
	{
		Vector3 pos = Vector3.zero;
		if (kind == "Portolet")
		{
			pos.y = -9f;
		}
		else if (kind == "Mech" || kind == "Mine")
		{
			pos.y = 5f;
		}
		// An unknown kind makes the dictionary lookup throw. AddObjectToScene adds the copy to the
		// game's object list, so it counts toward ending the wave.
		GameObject go = game.AddObjectToScene(Scenes.Prefabs[kind], pos);
		if (kind == "Portolet")
		{
			// The portolet's target is the object named "Abductor", which BuildGame places near
			// the top at y 8.5.
			go.GetComponent<Portolet>().SetTarget(GameObject.Find("Abductor"));
		}
		else if (kind == "Meteor")
		{
			go.GetComponent<Meteor>().Launch();
		}
		return go;
	}

	// Runs frames, printing what happens; a level that a script loads replaces the scene.
	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame();
			// Events are cleared after printing so that each one appears once.
			foreach (string e in Host.Events)
			{
				System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  t={0:F2} {1}", Time.time, e));
			}
			Host.Events.Clear();
			foreach (GameObject go in Host.Objects)
			{
				SpriteText text = go.GetComponent<SpriteText>();
				// Text inside list rows is skipped here because Report prints each row with its
				// rank, score and wave instead.
				if (text != null && go.active && text.Text != "" && !InRow(go) && s_TextsSeen.Add(text))
				{
					System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  t={0:F2} text \"{1}\" {2}", Time.time, text.Text, go.transform.position));
				}
			}
			// A null result means no level was requested. After a load, the remaining frames of
			// this call run in the new scene.
			string level = Application.TakeLevelToLoad();
			if (level != null)
			{
				Open(level);
			}
		}
	}

	static string Format(float f)
	{
		return f.ToString("F2", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// True for objects whose parent carries a list row.
	/// </summary>
	static bool InRow(GameObject go)
	{
		return go.transform.parent != null && go.transform.parent.gameObject.GetComponent<UIListItemContainer>() != null;
	}

	/// <summary>
	/// Each active object outside a row gets one line, chosen in this order: row, moving object,
	/// visible text, then kit element (kit elements only outside the game scenes). A status line
	/// follows: lives, full tanks, wave, shield and state in the game scenes, or control values and
	/// volumes elsewhere.
	/// </summary>
	static void Report()
	{
		AdriftGame game = s_Script.GetComponent<AdriftGame>();
		List<string> shown = new List<string>();
		foreach (GameObject go in Host.Objects)
		{
			if (!go.active || InRow(go))
			{
				continue;
			}
			MovingObject mo = go.GetComponent<MovingObject>();
			SpriteText text = go.GetComponent<SpriteText>();
			KitElement element = go.GetComponent<KitElement>();
			UIListItemContainer row = go.GetComponent<UIListItemContainer>();
			if (row != null)
			{
				shown.Add(go.name + ": " + row.GetTextElement("Rank").Text + " " + row.GetTextElement("Score").Text + " " + row.GetTextElement("Wave").Text);
			}
			else if (mo != null)
			{
				shown.Add(mo.GetType().Name + " " + mo.GetState() + " " + go.transform.position);
			}
			else if (text != null && !text.IsHidden() && text.Text != "" && text.Color.a > 0f)
			{
				shown.Add("text \"" + text.Text + "\" " + go.transform.position);
			}
			else if (game == null && element != null && !element.IsHidden())
			{
				shown.Add(go.name + " " + go.transform.position + " alpha " + Format(element.Color.a));
			}
		}
		if (game != null)
		{
			int lives = 0, tanks = 0;
			foreach (GameObject go in Host.Objects)
			{
				// LivesGUI starts with "Live", not "Life", so only its three Life children are
				// counted.
				if (go.name.StartsWith("Life") && go.active)
				{
					lives++;
				}
				// Animation index 1 is "full", the second animation Scenes gives each tank.
				if (go.GetComponent<ChargeTank>() != null && go.GetComponent<PackedSprite>().CurAnimIndex == 1)
				{
					tanks++;
				}
			}
			shown.Add("lives " + lives + ", charge tanks " + tanks + ", wave " + game.m_Wave + ", shield " + (game.GetShield().GetShieldState() ? "up" : "down") + ", state " + game.GetGameState());
		}
		else
		{
			foreach (GameObject go in Host.Objects)
			{
				UISlider slider = go.GetComponent<UISlider>();
				UIStateToggleBtn toggle = go.GetComponent<UIStateToggleBtn>();
				if (slider != null)
				{
					shown.Add(go.name + " value " + Format(slider.Value));
				}
				else if (toggle != null)
				{
					shown.Add(go.name + " state " + toggle.StateNum);
				}
			}
			// The script object, Camera and PanelManager each carry an audio source in the menus
			// and leaderboard scenes.
			shown.Add("volumes: music " + Format(s_Script.audio.volume) + ", Camera " + Format(GameObject.Find("Camera").audio.volume) + ", PanelManager " + Format(GameObject.Find("PanelManager").audio.volume));
		}
		foreach (string line in shown)
		{
			System.Console.WriteLine("  " + line);
		}
	}
}
