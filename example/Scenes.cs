/*
 * Builds each scene in code: every Build method first calls Host.Reset, then creates objects,
 * attaches components and sets the fields their scripts read. BuildGame also refills Prefabs with
 * the spawnable kinds, and BuildMenus and BuildLeaderboard add to Controls the message each slider
 * or toggle sends, which Program uses to imitate the player. Small helpers compose the pieces:
 * Make places an object under a parent, Sprite gives it a packed sprite and a renderer of the same
 * size, and Prefab turns an object into a template. Sizes and positions are in world units at
 * depth 0, matching the camera set up in MainCamera.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of each scene: creates the objects, prefabs, clips, sprite animations and
/// panels that the scripts of that scene read, and wires their fields, as the engine's scene files
/// would. The screen is 320x480; at depth 0 the camera sees x from -6.67 to 6.67, y from -10 to 10.
/// </summary>
public static class Scenes
{
	// The game scene's prefab for each kind that `spawn:KIND` names.
	public static Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

	// The method that each slider or toggle button sends to the scene's script when it is used.
	public static Dictionary<string, string> Controls = new Dictionary<string, string>();

	// Builds the named level's scene and returns the object that carries its script.
	public static GameObject Build(string level)
	{
		switch (level)
		{
		case "menus": return BuildMenus().gameObject;
		case "game": return BuildGame(false).gameObject;
		case "bonus": return BuildGame(true).gameObject;
		case "leaderboard": return BuildLeaderboard().gameObject;
		default: throw new System.ArgumentException("no scene named " + level);
		}
	}

	/// <summary>
	/// The position is local, so x and y are relative to the parent, or world coordinates when the
	/// parent is null.
	/// </summary>
	static GameObject Make(string name, float x, float y, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Every animation made here shares the same three settings; the cow's save animation is built
	/// directly with others.
	/// </summary>
	static Anim Anim(string name)
	{
		return new Anim(name, 4, 12, true);
	}

	/// <summary>
	/// The size is set twice. PackedSprite's width and height feed GetSpriteOnScreenBounds, and the
	/// renderer's size, with a thin depth of 0.1, gives its bounds.
	/// </summary>
	static PackedSprite Sprite(GameObject go, float width, float height, params Anim[] anims)
	{
		PackedSprite sprite = go.AddComponent<PackedSprite>();
		sprite.width = width;
		sprite.height = height;
		sprite.animations = anims;
		go.AddComponent<Renderer>().m_Size = new Vector3(width, height, 0.1f);
		return sprite;
	}

	/// <summary>
	/// The method is recorded before the object is made, so Program's toggle and slide actions can
	/// send it.
	/// </summary>
	static T Control<T>(string name, float x, float y, Transform parent, string method) where T : Component, new()
	{
		Controls[name] = method;
		return Make(name, x, y, parent).AddComponent<T>();
	}

	/// <summary>
	/// Objects wrapped by Host.MakePrefab are the templates that AddObjectToScene and Instantiate
	/// copy.
	/// </summary>
	static GameObject Prefab(string name)
	{
		return Host.MakePrefab(new GameObject(name));
	}

	// A sprite prefab with the idle and target animations.
	static GameObject SpritePrefab(string name, float width, float height)
	{
		GameObject go = Prefab(name);
		Sprite(go, width, height, Anim("idle"), Anim("target"));
		return go;
	}

	/// <summary>
	/// Tagged MainCamera so Camera.main finds it. The camera stands 20 units back with a 53.13
	/// degree view, and tan(26.565°) is 0.5, so depth 0 spans y from -10 to 10. With a 320x480
	/// screen, x spans 10 × 320 / 480, about ±6.67.
	/// </summary>
	static GameObject MainCamera(string name)
	{
		GameObject go = Make(name, 0, 0, null);
		go.transform.position = new Vector3(0, 0, -20);
		go.tag = "MainCamera";
		go.AddComponent<Camera>().fieldOfView = 53.13f;
		return go;
	}

	static AudioSource Audio(GameObject go, string clip, float length)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip, length);
		return source;
	}

	/// <summary>
	/// A laser has a sprite size but no animations, and a trail that lasts 0.3 seconds.
	/// </summary>
	static GameObject LaserPrefab(string name)
	{
		GameObject go = Prefab(name);
		Sprite(go, 0.2f, 0.5f);
		go.AddComponent<TrailRenderer>().time = 0.3f;
		go.AddComponent<Laser>();
		return go;
	}

	/// <summary>
	/// Materials are created in the order the names are given, and replace the renderer's whole
	/// list.
	/// </summary>
	static void Materials(GameObject go, params string[] names)
	{
		Material[] materials = new Material[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			materials[i] = new Material(names[i]);
		}
		go.renderer.materials = materials;
	}

	/// <summary>
	/// The special flag builds the bonus level, whose waves hold only space cows and pigs.
	/// </summary>
	public static AdriftGame BuildGame(bool special)
	{
		Host.Reset();
		GameObject cam = MainCamera("Main Camera");
		SoundManager sound = cam.AddComponent<SoundManager>();
		// Every public AudioClip field gets a half-second clip named after the field minus its
		// first two characters, so a field m_X plays "X".
		foreach (FieldInfo f in typeof(SoundManager).GetFields())
		{
			if (f.FieldType == typeof(AudioClip))
			{
				f.SetValue(sound, new AudioClip(f.Name.Substring(2), 0.5f));
			}
		}
		AdriftGame game = cam.AddComponent<AdriftGame>();
		game.m_SoundManager = sound;
		game.m_SpecialLevel = special;

		// The station sits at y -8.5, just above the bottom edge at -10. It is also the target of
		// mines and satellites.
		GameObject station = Make("Station", 0, -8.5f, null);
		station.AddComponent<ParticleRenderer>().m_Size = new Vector3(3, 2, 1);
		Materials(station, "charge", "death", "freeze");
		game.m_Station = station.AddComponent<Station>();
		game.m_Station.m_Laser = LaserPrefab("Laser");
		game.m_Station.m_SaveLaser = LaserPrefab("SaveLaser");
		game.m_Station.m_MeteorLaser = LaserPrefab("MeteorLaser");

		// At 14 units wide, the shield spans the whole 13.33-unit view.
		GameObject shield = Make("Shield", 0, -8.5f, null);
		shield.AddComponent<Renderer>().m_Size = new Vector3(14, 3, 1);
		game.m_Shield = shield.AddComponent<Shield>();

		// Sitting at the top left, the five tanks are children 0.5 apart, from x -5.5 to -3.5 in
		// world units.
		GameObject meter = Make("ChargeMeter", -5.5f, 9.3f, null);
		game.m_ChargeMeter = meter.AddComponent<ChargeMeter>();
		GameObject[] tanks = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			tanks[i] = Make("ChargeTank" + (i + 1), 0.5f * i, 0, meter.transform);
			Sprite(tanks[i], 0.4f, 0.4f, Anim("empty"), Anim("full"));
			tanks[i].AddComponent<ChargeTank>();
		}
		game.m_ChargeMeter.m_ChargeTank1 = tanks[0];
		game.m_ChargeMeter.m_ChargeTank2 = tanks[1];
		game.m_ChargeMeter.m_ChargeTank3 = tanks[2];
		game.m_ChargeMeter.m_ChargeTank4 = tanks[3];
		game.m_ChargeMeter.m_ChargeTank5 = tanks[4];

		// The three Life objects sit 0.6 apart at the top right.
		GameObject lives = Make("LivesGUI", 4.5f, 9.3f, null);
		game.m_LivesGUI = lives.AddComponent<LivesGUI>();
		game.m_LivesGUI.m_Life_1 = Make("Life1", 0, 0, lives.transform);
		game.m_LivesGUI.m_Life_2 = Make("Life2", 0.6f, 0, lives.transform);
		game.m_LivesGUI.m_Life_3 = Make("Life3", 1.2f, 0, lives.transform);

		game.m_PointText = Prefab("PointText");
		game.m_PointText.AddComponent<SpriteText>();
		game.m_PointText.AddComponent<PointText>().m_MoveY = 0.02f;

		// Cleared before refilling, so kinds from an earlier build do not linger.
		Prefabs.Clear();

		// The mech prefab is made before the carrier because the carrier's m_Mech points to it.
		GameObject mech = SpritePrefab("Mech", 0.6f, 0.6f);
		mech.AddComponent<Mech>();
		Prefabs["Mech"] = mech;

		GameObject carrier = SpritePrefab("Carrier", 2f, 1.2f);
		Carrier c = carrier.AddComponent<Carrier>();
		c.m_Mech = mech;
		c.m_MoveSpeedMin = 1.5f;
		c.m_MoveSpeedVariance = 1f;
		Prefabs["Carrier"] = carrier;

		GameObject mine = SpritePrefab("Mine", 0.5f, 0.5f);
		// CheckMines blows a mine up, as a charged miss, once its blast area reaches this target.
		mine.AddComponent<Mine>().m_Target = station;
		Prefabs["Mine"] = mine;

		GameObject dropper = SpritePrefab("MineDropper", 1.2f, 1.2f);
		MineDropper d = dropper.AddComponent<MineDropper>();
		d.m_Mine = mine;
		d.m_VelocityYMin = -1f;
		// A negative variance widens the speed downward: min + Random.value × variance gives -1 to
		// -1.5.
		d.m_VelocityYVariance = -0.5f;
		Prefabs["MineDropper"] = dropper;

		GameObject meteor = SpritePrefab("Meteor", 1f, 1f);
		Meteor m = meteor.AddComponent<Meteor>();
		m.m_VelocityXMin = 1.5f;
		m.m_VelocityXVariance = 1f;
		Prefabs["Meteor"] = meteor;

		GameObject ally = Prefab("Ally");
		// The ally has no PackedSprite; its size comes from the renderer, which GetOnScreenBounds
		// reads.
		ally.AddComponent<Renderer>().m_Size = new Vector3(4, 4, 1);
		Materials(ally, "ally", "ally_targeted");
		Ally a = ally.AddComponent<Ally>();
		a.m_VelocityYMin = -1.5f;
		a.m_VelocityYVariance = -0.5f;
		a.m_VelocityXMin = 0.2f;
		a.m_VelocityXVariance = 0.3f;
		Prefabs["Ally"] = ally;

		GameObject alien = SpritePrefab("AlienEject", 1f, 1f);
		Audio(alien, "AlienSlide", 1f);
		// Two hidden splat sprites are children at x 0.3 and 0.6.
		for (int i = 1; i <= 2; i++)
		{
			GameObject splat = Make("Splat" + i, 0.3f * i, 0, alien.transform);
			Sprite(splat, 0.8f, 0.8f, Anim("idle")).Hide(true);
		}
		alien.AddComponent<AlienEject>();
		Prefabs["AlienEject"] = alien;

		Make("Abductor", 0, 8.5f, null);
		GameObject portolet = Prefab("Portolet");
		Sprite(portolet, 1f, 1.5f, Anim("port1"), Anim("port2"), Anim("toilet"));
		portolet.AddComponent<Portolet>();
		Prefabs["Portolet"] = portolet;

		string[] satellites = { "ChargeSatellite", "FreezeSatellite", "DeathSatellite" };
		for (int i = 0; i < satellites.Length; i++)
		{
			GameObject sat = Prefab(satellites[i]);
			sat.AddComponent<Renderer>().m_Size = new Vector3(1.5f, 1f, 1f);
			Materials(sat, "satellite", "satellite_off");
			sat.AddComponent<ParticleEmitter>();
			Satellite s = sat.AddComponent<Satellite>();
			// The array's order gives each satellite its type by number, so it has to match the
			// order of Satellite.SatelliteType.
			s.m_SatelliteType = (Satellite.SatelliteType)i;
			s.target = station;
			s.m_VelocityXMin = 1.5f;
			Prefabs[satellites[i]] = sat;
		}

		GameObject cow = Prefab("SpaceCow");
		Sprite(cow, 1.2f, 1f, Anim("idle"), Anim("target"), new Anim("save", 8, 12, false));
		cow.AddComponent<SpaceCow>();
		Prefabs["SpaceCow"] = cow;

		GameObject pig = SpritePrefab("SpacePig", 1.2f, 1f);
		pig.AddComponent<SpacePig>();
		Prefabs["SpacePig"] = pig;

		GameObject star = Prefab("ShootingStar");
		Sprite(star, 0.3f, 0.3f);
		star.AddComponent<TrailRenderer>().time = 0.5f;
		star.AddComponent<ShootingStar>().m_MoveSpeed = 8f;
		Prefabs["ShootingStar"] = star;

		// Portolet's abductor is not in the game; carriers and droppers put mechs and mines in play.
		string[] waves = special ? new string[] { "SpaceCow", "SpacePig" } : new string[] { "Carrier", "MineDropper", "Meteor", "Ally", "AlienEject", "ChargeSatellite", "FreezeSatellite", "DeathSatellite", "ShootingStar" };
		// StartWave picks from these at random, one per slot of each wave.
		game.m_WaveObjects = System.Array.ConvertAll(waves, kind => Prefabs[kind]);

		return game;
	}

	/// <summary>
	/// Only the first panel starts active; the others start inactive, so Report skips their
	/// contents until a panel is shown.
	/// </summary>
	static GameObject PanelManager(params string[] panels)
	{
		GameObject go = Make("PanelManager", 0, 0, null);
		Audio(go, "ButtonClick", 0.2f);
		go.AddComponent<UIPanelManager>();
		foreach (string panel in panels)
		{
			Make(panel, 0, 0, go.transform).active = panel == panels[0];
		}
		return go;
	}

	static GameObject Button(string name, float x, float y, Transform parent)
	{
		GameObject go = Make(name, x, y, parent);
		go.AddComponent<BTButton>();
		go.AddComponent<Renderer>().m_Size = new Vector3(3, 1, 0.1f);
		return go;
	}

	/// <summary>
	/// The camera is named "Camera" because Report finds it by that name to read its volume.
	/// </summary>
	public static MainMenu BuildMenus()
	{
		Host.Reset();
		Audio(MainCamera("Camera"), "ButtonOver", 0.2f);
		GameObject panels = PanelManager("MainMenu", "OptionsMenu");
		// Children come back in creation order, so index 0 is the first panel name passed in.
		Transform main = panels.transform.GetChild(0), options = panels.transform.GetChild(1);

		GameObject title = Make("Title", 0, 5, main);
		Sprite(title, 8, 2);
		GameObject glow = Make("TitleGlow", 0, 0, title.transform);
		Sprite(glow, 8, 2);
		title.AddComponent<MenuFX>().m_TitleGlow = glow;

		GameObject buttons = Make("Buttons", 0, -2, main);
		string[] names = { "Arcade", "Timed", "Bonus", "LeaderBoard", "Options" };
		for (int i = 0; i < names.Length; i++)
		{
			// The five buttons are 1.2 apart under Buttons at y -2, so in the world they lie at y
			// 0, -1.2, -2.4, -3.6 and -4.8.
			Button(names[i], 0, 2 - 1.2f * i, buttons.transform);
		}

		// At 14 by 20 and at the root, the cover spans the whole view.
		GameObject cover = Make("BlackCover", 0, 0, null);
		Sprite(cover, 14, 20);
		GameObject buy = Button("BuyFullVersion", 0, -8.5f, main);
		GameObject free = Make("FreeText", 0, 0, main);
		free.AddComponent<SpriteText>().Text = "Free version";
		// OffsetFrom places the text relative to the buy button, 0.2 units lower, rather than at
		// its own position.
		OffsetFrom offset = free.AddComponent<OffsetFrom>();
		offset.m_OffsetFrom = buy;
		offset.m_OffsetY = -0.2f;

		GameObject menu = Make("Menu", 0, 0, null);
		AudioSource music = Audio(menu, "MenuMusic", 60f);
		music.loop = true;
		MainMenu script = menu.AddComponent<MainMenu>();
		script.m_MainMenu = main.gameObject;
		script.m_Title = title;
		script.m_Buttons = buttons;
		script.m_BlackCover = cover;
		script.m_BuyFullVersion = buy;
		script.m_FreeText = free;
		script.m_MenuMusic = music;
		// These controls sit on the options panel, which starts inactive.
		script.m_MusicSlider = Control<UISlider>("MusicSlider", 0, 2, options, "MusicSliderChanged");
		script.m_SoundSlider = Control<UISlider>("SoundSlider", 0, 0, options, "SoundSliderChanged");
		script.m_TipsToggle = Control<UIStateToggleBtn>("TipsToggle", 0, -2, options, "TipsToggle");
		script.m_PanelManager = panels.GetComponent<UIPanelManager>();
		return script;
	}

	/// <summary>
	/// The three texts are named Rank, Score and Wave at x -2.5, 0 and 2.5. Report reads them by
	/// these names through GetTextElement.
	/// </summary>
	static GameObject Row(string name)
	{
		GameObject row = Prefab(name);
		row.AddComponent<UIListItemContainer>();
		string[] texts = { "Rank", "Score", "Wave" };
		for (int i = 0; i < texts.Length; i++)
		{
			Make(texts[i], 2.5f * i - 2.5f, 0, row.transform).AddComponent<SpriteText>();
		}
		return row;
	}

	public static Leaderboard BuildLeaderboard()
	{
		Host.Reset();
		Audio(MainCamera("Camera"), "ButtonOver", 0.2f);
		GameObject panels = PanelManager("ScoreMenu", "ErrorPanel");
		Transform scores = panels.transform.GetChild(0);

		GameObject keeper = Make("HighScores", 0, 0, null);
		keeper.tag = "highscores";
		// The server address comes from an environment variable when it is set, and otherwise from
		// a fixed local address. The tag lets other scripts find this object.
		keeper.AddComponent<HighScores>().m_ServerUrl = System.Environment.GetEnvironmentVariable("ADRIFT_SCORES_URL") ?? "http://127.0.0.1:8090";

		GameObject board = Make("Leaderboard", 0, 0, null);
		Audio(board, "MenuMusic", 60f).loop = true;
		Leaderboard script = board.AddComponent<Leaderboard>();
		script.m_ScoreListContainer = Row("ScoreRow");
		script.m_ScoreListContainerHighlight = Row("ScoreRowHighlight");
		script.m_ScoreList = Make("ScoreList", 0, 4, scores).AddComponent<UIScrollList>();
		// Both toggles send ShowScores, so changing either reloads the shown list.
		script.m_TypeToggle = Control<UIStateToggleBtn>("TypeToggle", -3, 8, scores, "ShowScores");
		script.m_ScoreToggle = Control<UIStateToggleBtn>("ScoreToggle", 3, 8, scores, "ShowScores");
		script.m_PanelManager = panels.GetComponent<UIPanelManager>();
		return script;
	}
}
