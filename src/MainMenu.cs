using UnityEngine;


public class MainMenu : MonoBehaviour
{
    private const string m_GameKey = "GameValue";
    private const string m_MusicKey = "MusicValue";
    private const string m_SoundKey = "SoundValue";
	private const string m_TipsKey = "TipsValue";
	private const string m_MovieKey = "MovieValue";

	public GameObject m_MainMenu;
	public GameObject m_Title;
	public GameObject m_Buttons;
	public GameObject m_BlackCover;

	public GameObject m_BuyFullVersion;
	public GameObject m_FreeText;

	public AudioSource m_MenuMusic;

	private AudioSource m_ButtonOverSound;
	private AudioSource m_ButtonClickSound;

	private int m_GameType = 0; // Arcade Mode

	string m_Level;

	public UISlider m_MusicSlider;
	public UISlider m_SoundSlider;
	public UIStateToggleBtn m_TipsToggle;

	private float  m_fMusicValue;
	private float  m_fSoundValue;
	private int    m_nTips;

	public UIPanelManager m_PanelManager;

	private bool m_bOnOptions = false;

    void Awake()
    {
        // Not sure if this is necessary but setting it to 60 just in case
        Application.targetFrameRate = 60;
    }

	// Use this for initialization
	void Start()
	{
		GameObject obj = GameObject.Find("Camera");
		if(obj != null)
			m_ButtonOverSound = obj.audio;

		obj = GameObject.Find("PanelManager");
		if(obj != null)
			m_ButtonClickSound = obj.audio;

		float fMusicValue = 1.0f;
		if(PlayerPrefs.HasKey(m_MusicKey))
			fMusicValue = PlayerPrefs.GetFloat(m_MusicKey);
		m_MusicSlider.Value = fMusicValue;
		m_fMusicValue = fMusicValue;
		m_MusicSlider.defaultValue = fMusicValue;
		audio.volume = fMusicValue;

		float fSoundValue = 1.0f;
		if(PlayerPrefs.HasKey(m_SoundKey))
			fSoundValue = PlayerPrefs.GetFloat(m_SoundKey);
		m_SoundSlider.Value = fSoundValue;
		m_fSoundValue = fSoundValue;
		m_SoundSlider.defaultValue = fSoundValue;

		if(m_ButtonOverSound != null)
			m_ButtonOverSound.volume = fSoundValue;
		if(m_ButtonClickSound != null)
			m_ButtonClickSound.volume = fSoundValue;

		m_nTips = 1; // DEFAULT ON!!!
		if(PlayerPrefs.HasKey(m_TipsKey))
		{
			int Tip = PlayerPrefs.GetInt(m_TipsKey);
			if(Tip < 0)  Tip = 0;
			if(Tip > 1)  Tip = 1;
			m_nTips = Tip;
		}
		m_TipsToggle.SetToggleState(m_nTips);

		if(!PlayerPrefs.HasKey(m_MovieKey))
		{
			PlayMovieHandheld();
		}
		else
		{
			Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;

			m_BlackCover.SetActiveRecursively(false);
			
			m_MenuMusic.Play();
			
			iTween.Init(gameObject);
			m_Title.transform.Translate(0.0f, 2.0f, 0.0f);
			m_Buttons.transform.Translate(0.0f, -2.0f, 0.0f);
			
			iTween.MoveBy(m_Title, iTween.Hash("amount", new Vector3(0.0f, -2.0f, 0.0f), "time", 1.0f, "easetype", iTween.EaseType.easeOutSine));
			iTween.MoveBy(m_Buttons, iTween.Hash("amount", new Vector3(0.0f, 2.0f, 0.0f), "time", 1.0f, "easetype", iTween.EaseType.easeOutSine));
			iTween.FadeFrom(m_Title, 0.0f, 1.0f);
			iTween.FadeFrom(m_Buttons, 0.0f, 1.0f);
		}

		m_BuyFullVersion.GetComponent<BTButton>().Hide(false);
		m_FreeText.GetComponent<SpriteText>().Hide(false);
	}

	private void PlayMovie()
	{
		m_BlackCover.SetActiveRecursively(true);
		PlayMovieHandheld();
	}

	private void PlayMovieHandheld()
	{
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		
		if(!PlayerPrefs.HasKey(m_MovieKey))
			Handheld.PlayFullScreenMovie("anb.mp4", Color.black, FullScreenMovieControlMode.Hidden);
		else
			Handheld.PlayFullScreenMovie("anb.mp4", Color.black, FullScreenMovieControlMode.Full);

		if(!PlayerPrefs.HasKey(m_MovieKey))
		{
			m_BlackCover.GetComponent<PackedSprite>().SetColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));

			PlayerPrefs.SetInt(m_MovieKey, 1);
			m_GameType = 0; // Arcade Mode
			m_Level = "game";
			StartLoad();
		}
		else
		{
			m_BlackCover.SetActiveRecursively(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		#if UNITY_ANDROID
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) )
		{
			if(m_bOnOptions)
				GotoMain();
			else
				Application.Quit();
		}
		#endif
	}
	
	void OnApplicationPause()
	{
	}
	
	// When the application closes, save all settings
	void OnApplicationQuit()
	{
		SaveValues();
	}
	
	private void SaveValues()
	{
		PlayerPrefs.SetInt(m_TipsKey, m_nTips);
		PlayerPrefs.SetInt(m_GameKey, m_GameType);
		
		PlayerPrefs.SetFloat(m_MusicKey, m_fMusicValue);
		PlayerPrefs.SetFloat(m_SoundKey, m_fSoundValue);
		
		PlayerPrefs.Save();
	}

	public void MusicSliderChanged()
	{
		m_fMusicValue = m_MusicSlider.Value;
		audio.volume = m_fMusicValue;
	}

	public void SoundSliderChanged()
	{
		m_fSoundValue = m_SoundSlider.Value;
		
		if(m_ButtonOverSound != null)
			m_ButtonOverSound.volume = m_fSoundValue;
		if(m_ButtonClickSound != null)
			m_ButtonClickSound.volume = m_fSoundValue;
	}

	public void TipsButton()
	{
		m_TipsToggle.ToggleState();		
		m_nTips = m_TipsToggle.StateNum;
	}
	
	public void TipsToggle()
	{
		m_nTips = m_TipsToggle.StateNum;
	}

	public void BuyFullVersion()
	{
		GameAds.BuyFullVersion();
	}

	public void StartArcade()
	{
		m_GameType = 0;
		m_Level = "game";

		StartLoadAnim();
	}
	
	public void StartLeaderBoard()
	{
		m_Level = "leaderboard";
		StartLoadAnim();
	}

	public void StartTimed()
	{
		m_GameType = 1;
		m_Level = "game";

		StartLoadAnim();
	}

	public void StartBonus()
	{
		m_Level = "bonus";

		StartLoadAnim();
	}
	
	public void GotoOptions()
	{
		m_PanelManager.BringIn("OptionsMenu");

		m_bOnOptions = true;
	}

	public void GotoMain()
	{
		m_PanelManager.BringIn("MainMenu", UIPanelManager.MENU_DIRECTION.BACK);

		m_bOnOptions = false;
	}
	
	private void StartLoadAnim()
	{
		iTween.MoveBy(m_Title, iTween.Hash("amount", new Vector3(0.0f, 2.0f, 0.0f), "time", 1.0f, "easetype", iTween.EaseType.easeInSine));
		iTween.MoveBy(m_Buttons, iTween.Hash("amount", new Vector3(0.0f, -2.0f, 0.0f), "time", 1.0f, "easetype", iTween.EaseType.easeInSine));
		iTween.FadeTo(m_Title, iTween.Hash("alpha", 0.0f, "time", 1.0f));
		iTween.FadeTo(m_Buttons, iTween.Hash("alpha", 0.0f, "time", 1.0f, "oncompletetarget", gameObject, "oncomplete", "StartLoad"));
	}

	public void StartLoad()
	{
		SaveValues();
		Application.LoadLevel(m_Level);
	}
}
