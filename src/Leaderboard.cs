using System.Collections.Generic;

using UnityEngine;


public class Leaderboard : MonoBehaviour
{
	private const string m_GameKey = "GameValue";
	private const string m_MusicKey = "MusicValue";
	private const string m_SoundKey = "SoundValue";

	public GameObject m_ScoreListContainer;
	public GameObject m_ScoreListContainerHighlight;
	public UIScrollList m_ScoreList;
	public UIStateToggleBtn m_TypeToggle;
	public UIStateToggleBtn m_ScoreToggle;
	public UIPanelManager m_PanelManager;

	private AudioSource m_ButtonOverSound;
	private AudioSource m_ButtonClickSound;

	// Use this for initialization
	void Awake()
	{
		float fMusicValue = 1.0f;
		if(PlayerPrefs.HasKey(m_MusicKey))
			fMusicValue = PlayerPrefs.GetFloat(m_MusicKey);
		audio.volume = fMusicValue;

		GameObject obj = GameObject.Find("Camera");
		if(obj != null)
			m_ButtonOverSound = obj.audio;

		obj = GameObject.Find("PanelManager");
		if(obj != null)
			m_ButtonClickSound = obj.audio;

		float fSoundValue = 1.0f;
		if(PlayerPrefs.HasKey(m_SoundKey))
			fSoundValue = PlayerPrefs.GetFloat(m_SoundKey);

		if(m_ButtonOverSound != null)
			m_ButtonOverSound.volume = fSoundValue;
		if(m_ButtonClickSound != null)
			m_ButtonClickSound.volume = fSoundValue;
	}

	// Use this for initialization
	void Start()
	{
		int nCameFrom = HighScores.GetCameFrom();
		if(nCameFrom >= 0)
		{
			if(nCameFrom == 1)
				m_TypeToggle.SetToggleState(1); // TIMED

			m_ScoreToggle.SetToggleState(1); // ONLINE

			HighScores highscore = GameObject.FindGameObjectWithTag("highscores").GetComponent<HighScores>();
			HighScore got_from = highscore.GetHighestScoreOfType((AdriftGame.GameType)nCameFrom);
			if(got_from != null)
			{
				highscore.PostScore(got_from.m_Type, got_from.m_Score, got_from.m_Level, this);
			}

			HighScores.RemoveCameFrom();
		}
		else
		{
			PopulateLocalScores(AdriftGame.GameType.ARCADE);
		}
	}

	private void ResetScrollList()
	{
		if( m_ScoreList.Count > 0 )
		{
			m_ScoreList.ClearList( true );
		}
	}

	private void PopulateLocalScores(AdriftGame.GameType type)
	{
		ResetScrollList();

		HighScores highscore = GameObject.FindGameObjectWithTag("highscores").GetComponent<HighScores>();
		List<HighScore> get_scores = highscore.GetLocalScores(type);
		for(int i = 0; i < get_scores.Count; ++i)
		{
			HighScore score = get_scores[i];
			var btn = m_ScoreList.CreateItem(m_ScoreListContainer) as UIListItemContainer;
			SpriteText rank = btn.GetTextElement("Rank");
			SpriteText txt_score = btn.GetTextElement("Score");
			SpriteText txt_wave = btn.GetTextElement("Wave");
			rank.Text = (i + 1).ToString() + ".";
			txt_score.Text = score.m_Score.ToString();
			txt_wave.Text = score.m_Level.ToString();
		}
	}

	public void PopulateOnlineScores(Stats stats)
	{
		ResetScrollList();

		SimpleJson.JsonArray array = stats.m_TopScores;
		if(array != null)
		{
			for(int i = 0; i < array.Count; ++i)
			{
				Dictionary<string, object> dict = ((SimpleJson.JsonObject)array[i]).GetDictionary();

				GameObject container = m_ScoreListContainer;
				if(stats.m_Rank != null && int.Parse(stats.m_Rank) == i+1)
					container = m_ScoreListContainerHighlight;

				var btn = m_ScoreList.CreateItem(container) as UIListItemContainer;
				SpriteText rank = btn.GetTextElement("Rank");
				SpriteText score = btn.GetTextElement("Score");
				SpriteText wave = btn.GetTextElement("Wave");
				rank.Text = (i+1).ToString() + ".";
				score.Text = (string)dict["score"];
				wave.Text = (string)dict["level"];
			}

			// LOCAL RANK-SCORE-WAVE
			if(stats.m_Rank != null && int.Parse(stats.m_Rank) > array.Count)
			{
				var btn = m_ScoreList.CreateItem(m_ScoreListContainerHighlight) as UIListItemContainer;
				SpriteText rank = btn.GetTextElement("Rank");
				SpriteText score = btn.GetTextElement("Score");
				SpriteText wave = btn.GetTextElement("Wave");

				rank.Text = stats.m_Rank;

				int nVal = int.Parse(stats.m_Rank) - int.Parse(stats.m_StartRank);
				SimpleJson.JsonArray scores = stats.m_RankScores;
				Dictionary<string, object> dict = ((SimpleJson.JsonObject)scores[nVal]).GetDictionary();

				score.Text = (string)dict["score"];
				wave.Text = (string)dict["level"];
			}
		}
	}

	public void ShowScores()
	{
		switch(m_ScoreToggle.StateNum)
		{
		case 0: // LOCAL
			PopulateLocalScores((AdriftGame.GameType)m_TypeToggle.StateNum);
			break;
		case 1: // ONLINE
		{
			HighScores highscore = GameObject.FindGameObjectWithTag("highscores").GetComponent<HighScores>();
			HighScore got_from = highscore.GetHighestScoreOfType((AdriftGame.GameType)m_TypeToggle.StateNum);
			if(got_from == null)
				highscore.GetOnlineScores(m_TypeToggle.StateNum, this);
			else
				highscore.PostScore(got_from.m_Type, got_from.m_Score, got_from.m_Level, this);
		}
			break;
		}
	}

	public void ConnectError()
	{
		m_PanelManager.BringIn("ErrorPanel");
	}

	// Update is called once per frame
	void Update()
	{
		#if UNITY_ANDROID
		if(Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
			Application.LoadLevel("menus");
		#endif
	}
	
	public void Quit()
	{
		Application.LoadLevel("menus");
	}

	public void BackToScores()
	{
		m_PanelManager.BringIn("ScoreMenu", UIPanelManager.MENU_DIRECTION.BACK);
	}
}
