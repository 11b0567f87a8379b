/*
 * Builds the menu scene with Scenes.BuildMenus or opens a scene by name with Program.Open, and
 * seeds PlayerPrefs after Scene.NewPrefs. Controls are pressed either by SendMessage to the scene
 * script or through Program.Perform commands such as press:Name, slide:Name=value, toggle:Name and
 * quit. Results come from the level requested through Application.TakeLevelToLoad, from
 * PlayerPrefs, from Host.Events and from the objects GameObject.Find still sees as active.
 * Leaderboard tests run a ScoreServer on a free loopback port, reached through the
 * ADRIFT_SCORES_URL environment variable, and read the score list back as rows of text.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus and leaderboard scenes, with buttons pressed as the GUI kit sends them: the method
/// name to the scene's script.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Builds the menus and runs them for the given time: 1.1 seconds lets the title and buttons
	/// finish sliding in, 0.05 only starts them.
	/// </summary>
	static MainMenu Menus(float seconds)
	{
		MainMenu menu = Scenes.BuildMenus();
		Scene.Run(seconds);
		return menu;
	}

	static void Settings(float music, float sound, int tips)
	{
		// Storing MovieValue makes the menus start as a later run does; without it the intro movie
		// plays and an arcade game is started, as the first test shows.
		Scene.NewPrefs();
		PlayerPrefs.SetInt("MovieValue", 1);
		PlayerPrefs.SetFloat("MusicValue", music);
		PlayerPrefs.SetFloat("SoundValue", sound);
		PlayerPrefs.SetInt("TipsValue", tips);
	}

	[Fact]
	public void FirstStartPlaysTheIntroMovieStoresItsKeyAndStartsAnArcadeGame()
	{
		Scene.NewPrefs();
		Menus(0.05f);
		// The intro plays as anb.mp4 in Hidden mode, and the game level is requested straight
		// after.
		Assert.Contains("movie anb.mp4 Hidden", Host.Events);
		Assert.Equal("game", Application.TakeLevelToLoad());
		// Reloading the prefs shows MovieValue was saved, not only set, and GameValue 0 is the
		// arcade type.
		PlayerPrefs.Load();
		Assert.True(PlayerPrefs.HasKey("MovieValue"));
		Assert.Equal(0, PlayerPrefs.GetInt("GameValue"));
	}

	[Fact]
	public void LaterStartsShowTheStoredSettingsAndSlideTheTitleAndButtonsIn()
	{
		Settings(0.3f, 0.6f, 0);
		MainMenu menu = Menus(0.05f);
		Assert.Equal(0.3f, menu.m_MusicSlider.Value);
		Assert.Equal(0.6f, menu.m_SoundSlider.Value);
		// Music volume goes to the menu's own audio source, sound volume to the Camera and
		// PanelManager sources.
		Assert.Equal(0.3f, menu.audio.volume);
		Assert.Equal(0.6f, GameObject.Find("Camera").audio.volume);
		Assert.Equal(0.6f, GameObject.Find("PanelManager").audio.volume);
		Assert.Equal(0, menu.m_TipsToggle.StateNum);
		// The title starts above 6.5 and after 1.1 seconds rests at 5, with the buttons at -2 and
		// both faded in to alpha 1.
		Assert.True(menu.m_Title.transform.position.y > 6.5f);

		Scene.Run(1.1f);
		Assert.Equal(5f, menu.m_Title.transform.position.y, 3);
		Assert.Equal(-2f, menu.m_Buttons.transform.position.y, 3);
		Assert.Equal(1f, menu.m_Buttons.GetComponentsInChildren<BTButton>()[0].Color.a, 3);
		Assert.Equal(1f, menu.m_Title.GetComponent<PackedSprite>().Color.a, 3);
	}

	[Fact]
	public void OptionsSetTheVolumesAndTipsAndQuittingSavesThemForTheNextStart()
	{
		Settings(1f, 1f, 1);
		MainMenu menu = Program.Open("menus").GetComponent<MainMenu>();
		Scene.Run(0.05f);
		// Swaps the main menu panel for the options panel; GameObject.Find sees only active
		// objects.
		Program.Perform("press:GotoOptions");
		Assert.True(GameObject.Find("OptionsMenu") && !GameObject.Find("MainMenu"));
		Program.Perform("slide:MusicSlider=0.2");
		Program.Perform("slide:SoundSlider=0.7");
		// Tips go from the stored 1 to 0 with the button, then back to 1 with the toggle, which is
		// the value the reload finds.
		Program.Perform("press:TipsButton");
		Assert.Equal(0.2f, menu.audio.volume);
		Assert.Equal(0.7f, GameObject.Find("Camera").audio.volume);
		Assert.Equal(0, menu.m_TipsToggle.StateNum);
		Program.Perform("toggle:TipsToggle");
		Program.Perform("press:GotoMain");
		Assert.True(GameObject.Find("MainMenu") && !GameObject.Find("OptionsMenu"));

		// Quitting saves the settings; the reloaded prefs feed a new menu scene that must show
		// 0.2, 0.7 and 1.
		Program.Perform("quit");
		PlayerPrefs.Load();
		menu = Menus(0.05f);
		Assert.Equal(0.2f, menu.m_MusicSlider.Value);
		Assert.Equal(0.7f, menu.m_SoundSlider.Value);
		Assert.Equal(1, menu.m_TipsToggle.StateNum);
	}

	[Fact]
	public void StartButtonsTweenOutThenLoadTheirLevelWithTheGameTypeSaved()
	{
		// Each row: the message sent, the level it must request and the GameValue it must save.
		string[,] starts = { { "StartArcade", "game", "0" }, { "StartTimed", "game", "1" }, { "StartBonus", "bonus", "0" }, { "StartLeaderBoard", "leaderboard", "0" } };
		Settings(1f, 1f, 1);
		for (int i = 0; i < 4; i++)
		{
			MainMenu menu = Menus(1.1f);
			menu.gameObject.SendMessage(starts[i, 0]);
			// After 0.9 seconds no level is requested yet and the title is off the top; by 1.1
			// seconds the row's level is requested.
			Scene.Run(0.9f);
			Assert.Null(Application.TakeLevelToLoad());
			Assert.True(menu.m_Title.transform.position.y > 6.5f);
			Scene.Run(0.2f);
			Assert.Equal(starts[i, 1], Application.TakeLevelToLoad());
			Assert.Equal(int.Parse(starts[i, 2]), PlayerPrefs.GetInt("GameValue"));
		}
	}

	[Fact]
	public void BuyingTheFullVersionIsAnsweredUnpaidAndNothingUnlocks()
	{
		Settings(1f, 1f, 1);
		MainMenu menu = Menus(0.05f);
		menu.gameObject.SendMessage("BuyFullVersion");
		// The store answers unpaid, so a frame later the buy button and the free-version text are
		// both still shown.
		Assert.Contains("store BuyFullVersion: not paid", Host.Events);
		Host.Frame();
		Assert.False(menu.m_BuyFullVersion.GetComponent<BTButton>().IsHidden());
		Assert.False(menu.m_FreeText.GetComponent<SpriteText>().IsHidden());
	}

	[Fact]
	public void TheTitleGlowWobblesInScaleAlphaAndHeightWithinItsRanges()
	{
		Settings(1f, 1f, 1);
		MainMenu menu = Menus(1.1f);
		GameObject glow = menu.m_Title.GetComponent<MenuFX>().m_TitleGlow;
		HashSet<float> heights = new HashSet<float>();
		// Over 180 frames every reading stays in range, and more than 100 distinct heights show
		// the glow moving smoothly rather than stepping between a few values.
		for (int i = 0; i < 180; i++)
		{
			Host.Frame();
			Assert.InRange(glow.transform.localScale.x, 0.9f, 1.1f);
			Assert.InRange(glow.transform.localScale.y, 0.85f, 1.15f);
			Assert.InRange(glow.GetComponent<PackedSprite>().Color.a, 0.3f, 0.7f);
			Assert.InRange(glow.transform.localPosition.y, -0.1f, 0.1f);
			heights.Add(glow.transform.localPosition.y);
		}
		Assert.True(heights.Count > 100);
	}

	[Fact]
	public void OffsetFromPlacesItsObjectOnceBelowTheOtherObjectsEdge()
	{
		Settings(1f, 1f, 1);
		MainMenu menu = Menus(0.05f);
		GameObject buy = menu.m_BuyFullVersion;
		// For example the buy button at y -3 with bounds 0.5 high puts the free text at -3.7.
		float expected = buy.transform.position.y - 0.2f - buy.renderer.bounds.size.y;
		Assert.Equal(expected, menu.m_FreeText.transform.position.y, 3);
		// Moving the button up by 1 must leave the text where it was: it is placed once, not kept
		// following.
		buy.transform.position += new Vector3(0, 1, 0);
		Scene.Run(0.1f);
		Assert.Equal(expected, menu.m_FreeText.transform.position.y, 3);
	}

	/// <summary>
	/// Base address of the current test's score server, used for direct posts.
	/// </summary>
	static string s_Server;

	// A score server stand-in of its own for each test, on a free port of this machine.
	static void NewScoreServer()
	{
		// Binding port 0 lets the system pick a free port, which is released again so the server
		// can claim it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
		probe.Stop();
		Thread thread = new Thread(() => ScoreServer.Main(new string[] { port }));
		// A background thread does not keep the test process alive while the server keeps running.
		thread.IsBackground = true;
		thread.Start();
		s_Server = "http://127.0.0.1:" + port;
		// Gives the server time to start listening before the first request.
		Thread.Sleep(300);
		System.Environment.SetEnvironmentVariable("ADRIFT_SCORES_URL", s_Server);
	}

	/// <summary>
	/// One text row per list child: rank, score and wave, prefixed with * when the row is a
	/// highlight row.
	/// </summary>
	static List<string> Rows(Leaderboard board)
	{
		List<string> rows = new List<string>();
		Transform list = board.m_ScoreList.transform;
		for (int i = 0; i < list.childCount; i++)
		{
			UIListItemContainer row = list.GetChild(i).gameObject.GetComponent<UIListItemContainer>();
			string mark = row.name.StartsWith("ScoreRowHighlight") ? "*" : "";
			rows.Add(mark + row.GetTextElement("Rank").Text + " " + row.GetTextElement("Score").Text + " " + row.GetTextElement("Wave").Text);
		}
		return rows;
	}

	static Leaderboard Board()
	{
		Leaderboard board = Program.Open("leaderboard").GetComponent<Leaderboard>();
		Scene.Run(0.05f);
		return board;
	}

	[Fact]
	public void LocalScoresOfTheChosenTypeAreListedBestFirst()
	{
		Scene.NewPrefs();
		// Three arcade scores and one timed one; RemoveCameFrom makes the board open as from the
		// menus, on the local arcade list.
		HighScores.AddScore(AdriftGame.GameType.ARCADE, 50, 2);
		HighScores.AddScore(AdriftGame.GameType.ARCADE, 120, 3);
		HighScores.AddScore(AdriftGame.GameType.ARCADE, 90, 1);
		HighScores.AddScore(AdriftGame.GameType.TIMED, 70, 4);
		HighScores.RemoveCameFrom();
		Leaderboard board = Board();
		// Best first: 120, 90, 50, each with its wave.
		Assert.Equal(new List<string> { "1. 120 3", "2. 90 1", "3. 50 2" }, Rows(board));

		Program.Perform("toggle:TypeToggle");
		Assert.Equal(new List<string> { "1. 70 4" }, Rows(board));
	}

	[Fact]
	public async System.Threading.Tasks.Task OnlineScoresPostTheBestLocalScoreAndAppendThePlayersRankBelowTheList()
	{
		NewScoreServer();
		Scene.NewPrefs();
		for (int i = 0; i < 12; i++)
		{
			// Twelve other players at level 9 with scores 1000 to 1011, all above the local ones.
			string form = "type=0&level=9&id=other" + i + "&score=" + (1000 + i);
			await new HttpClient().PostAsync(s_Server + "/scores", new StringContent(form, null, "application/x-www-form-urlencoded"));
		}
		HighScores.AddScore(AdriftGame.GameType.ARCADE, 150, 3);
		HighScores.AddScore(AdriftGame.GameType.ARCADE, 40, 1);
		HighScores.RemoveCameFrom();
		Leaderboard board = Board();
		Program.Perform("toggle:ScoreToggle");
		List<string> rows = Rows(board);
		// Ten best rows plus the player's own: ranked 13th behind the twelve others, shown
		// highlighted after the list.
		Assert.Equal(11, rows.Count);
		Assert.Equal("1. 1011 9", rows[0]);
		Assert.Equal("*13 150 3", rows[10]);

		Program.Perform("toggle:TypeToggle");
		// No timed score was posted, so the timed online list is empty.
		Assert.Empty(Rows(board));
	}

	[Fact]
	public void AfterAGameTheLeaderboardOpensOnItsTypeOnlineAndPostsItsScore()
	{
		NewScoreServer();
		Scene.NewPrefs();
		// Without RemoveCameFrom the board opens on this score's type (1, timed) and online (1),
		// shows 77 highlighted at rank 1 on the fresh server and clears came-from to -1.
		HighScores.AddScore(AdriftGame.GameType.TIMED, 77, 5);
		Leaderboard board = Board();
		Assert.Equal(1, board.m_TypeToggle.StateNum);
		Assert.Equal(1, board.m_ScoreToggle.StateNum);
		Assert.Contains("*1. 77 5", Rows(board));
		Assert.Equal(-1, HighScores.GetCameFrom());
	}

	[Fact]
	public void AnUnreachableServerBringsInTheErrorPanelBackReturnsAndQuitLoadsTheMenus()
	{
		Scene.NewPrefs();
		// The scores URL points at port 9 on this machine, where the test expects the request to
		// fail.
		System.Environment.SetEnvironmentVariable("ADRIFT_SCORES_URL", "http://127.0.0.1:9");
		Leaderboard board = Board();
		board.m_ScoreToggle.SetToggleState(1);
		board.gameObject.SendMessage("ShowScores");
		// One frame lets the request's answer arrive and the error panel replace the score menu.
		Host.Frame();
		Assert.True(GameObject.Find("ErrorPanel") && !GameObject.Find("ScoreMenu"));
		board.gameObject.SendMessage("BackToScores");
		Assert.True(GameObject.Find("ScoreMenu") && !GameObject.Find("ErrorPanel"));
		board.gameObject.SendMessage("Quit");
		Assert.Equal("menus", Application.TakeLevelToLoad());
	}

	[Fact]
	public void HighScoresKeepTheTenBestOfEachTypeAndTipsOutOfRangeAreClamped()
	{
		Settings(1f, 1f, 5);
		// Twelve arcade scores 10 to 120: the ten best, 120 down to 30, are kept, and 10 and 20
		// drop out.
		for (int i = 1; i <= 12; i++)
		{
			HighScores.AddScore(AdriftGame.GameType.ARCADE, i * 10, i);
		}
		HighScores scores = new GameObject().AddComponent<HighScores>();
		List<HighScore> kept = scores.GetLocalScores(AdriftGame.GameType.ARCADE);
		Assert.Equal(10, kept.Count);
		Assert.Equal(120, kept[0].m_Score);
		Assert.Equal(30, kept[9].m_Score);
		Assert.Null(scores.GetHighestScoreOfType(AdriftGame.GameType.TIMED));

		// Settings stored TipsValue 5; the menus show it clamped to 1.
		Assert.Equal(1, Menus(0.05f).m_TipsToggle.StateNum);
	}
}
