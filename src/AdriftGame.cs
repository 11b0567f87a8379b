using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game controller on the main camera: keeps the objects in play, turns touches into targets and
/// shots, scores hits and misses, counts lives and runs the satellites' charges.
/// </summary>
public class AdriftGame : MonoBehaviour
{
	private const string m_GameKey = "GameValue";
	private const string m_SoundKey = "SoundValue";

	public enum GameType
	{
		ARCADE,
		TIMED,
	}

	public enum GameState
	{
		GAME_STARTING,
		GAME_LAUNCH_IDLE,
		GAME_PLAYING,
		GAME_PAUSED,
		GAME_TIPS_PAUSE,
		GAME_CAMERAUP,
		GAME_CAMERAWAIT,
		GAME_CAMERADOWN,
		GAME_OVER,
		GAME_OVER_MENU,
	}

	// Hit relies on this order: DYING and DEAD come last.
	public enum ObjectState
	{
		SPAWN,
		ALIVE,
		TOUCHED,
		TARGETED,
		DYING,
		DEAD,
	}

	public enum ObjectType
	{
		CARRIER,
		MECH,
		MINE_DROPPER,
		MINE,
		METEOR,
		ALLY,
		ALIEN,
		SATELLITE,
		PORTOLET,
		COW,
		SPACE_COW,
		SPACE_PIG,
		LASER,
	}

	public SoundManager m_SoundManager;
	public Station m_Station;
	public Shield m_Shield;
	public ChargeMeter m_ChargeMeter;
	public LivesGUI m_LivesGUI;
	public GameObject m_PointText;
	public GameObject[] m_WaveObjects = new GameObject[0];

	public float m_Gravity = -0.2f;
	public bool m_SpecialLevel;
	public bool m_WaveScripted;
	public int m_Wave = 1;

	private GameState m_GameState = GameState.GAME_STARTING;
	private GameType m_GameType;
	private int m_nScore;
	private int m_nLives = 3;
	private int m_nShotLevel;
	private bool m_bWaveSent;
	// The charges running, first started first; each lasts m_ChargeTime, so they end in this order.
	private List<Satellite.SatelliteType> m_Charges = new List<Satellite.SatelliteType>();

	private List<GameObject> m_Objects = new List<GameObject>();

	void Start()
	{
		m_GameType = (GameType)PlayerPrefs.GetInt(m_GameKey);
		if (PlayerPrefs.HasKey(m_SoundKey))
		{
			m_SoundManager.SetVolume(PlayerPrefs.GetFloat(m_SoundKey));
		}
		m_GameState = GameState.GAME_PLAYING;
	}

	void OnApplicationPause(bool pause)
	{
		if (pause && m_GameState == GameState.GAME_PLAYING)
		{
			m_GameState = GameState.GAME_PAUSED;
		}
		else if (!pause && m_GameState == GameState.GAME_PAUSED)
		{
			m_GameState = GameState.GAME_PLAYING;
		}
	}

	void Update()
	{
		m_Objects.RemoveAll(obj => obj == null || !obj.active);

		if (m_GameState != GameState.GAME_PLAYING)
		{
			return;
		}

		if (m_Objects.Count == 0 && m_WaveObjects.Length > 0)
		{
			StartWave();
		}
		CheckMines();

		// A finger on the screen marks what lies under it; lifting it fires at all that is marked.
		if (Input.GetMouseButton(0))
		{
			TouchAt(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// A satellite charges while touched; a laser would hit it and cut the charge short.
			List<GameObject> invaders = new List<GameObject>();
			foreach (GameObject obj in m_Objects)
			{
				if (obj.GetComponent<MovingObject>().GetObjectType() != ObjectType.SATELLITE)
				{
					invaders.Add(obj);
				}
			}
			m_Station.Shoot(invaders.ToArray());
		}
	}

	// Wave n puts n + 2 of the scene's wave objects in play; each places itself in its Start.
	private void StartWave()
	{
		if (m_bWaveSent)
		{
			m_Wave++;
		}
		m_bWaveSent = true;

		for (int i = 0; i < m_Wave + 2; i++)
		{
			GameObject prefab = m_WaveObjects[Random.Range(0, m_WaveObjects.Length)];
			Meteor meteor = AddObjectToScene(prefab, prefab.transform.position).GetComponent<Meteor>();
			if (meteor != null)
			{
				meteor.Launch();
			}
		}
	}

	// A mine whose blast area reaches its target blows up there: a charged miss.
	private void CheckMines()
	{
		foreach (GameObject obj in m_Objects)
		{
			Mine mine = obj.GetComponent<Mine>();
			if (mine == null || mine.GetState() >= ObjectState.DYING)
			{
				continue;
			}

			Vector3 target = mine.m_Target.transform.position;
			target.z = obj.transform.position.z;
			if (mine.GetBlastRect().Contains(target))
			{
				mine.SetState(ObjectState.DYING);
				HitOrMiss(mine, -100);
			}
		}
	}

	private void TouchAt(Vector3 screenPos)
	{
		Camera cam = Camera.main;
		foreach (GameObject obj in m_Objects)
		{
			MovingObject mo = obj.GetComponent<MovingObject>();
			if (mo.GetState() != ObjectState.ALIVE)
			{
				continue;
			}

			Satellite sat = mo as Satellite;
			if (sat != null && !sat.canTouch())
			{
				continue;
			}

			Vector3 point = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, obj.transform.position.z - cam.transform.position.z));
			Bounds bounds = mo.GetBounds();
			point.z = bounds.center.z;
			if (bounds.Contains(point))
			{
				mo.SetState(ObjectState.TOUCHED);
				m_SoundManager.PlaySound(SoundManager.SoundTypes.TARGET_SHIP);
			}
		}
	}

	public GameState GetGameState()
	{
		return m_GameState;
	}

	public float CalcSpeed(float min, float variance)
	{
		return min + Random.value * variance;
	}

	public float CalcVariance(float min, float variance)
	{
		return min + Random.value * variance;
	}

	public float CalcMineSpeed(float min, float variance)
	{
		return min + Random.value * variance;
	}

	public float CalcFixedSpeed(float min, float variance)
	{
		return min + variance / 2.0f;
	}

	public bool IsCurrentWaveScripted()
	{
		return m_WaveScripted;
	}

	// On the special level lasers hit nothing but space cows and pigs, which they save.
	public bool SpecialLevel(MovingObject obj)
	{
		return m_SpecialLevel && !(obj is SpaceCow) && !(obj is SpacePig);
	}

	public Shield GetShield()
	{
		return m_Shield;
	}

	public int GetShotLevel()
	{
		return m_nShotLevel;
	}

	/// <summary>
	/// The rectangle the main camera sees at depth z.
	/// </summary>
	public Bounds GetScreenBounds(float z)
	{
		Camera cam = Camera.main;
		float depth = z - cam.transform.position.z;
		Bounds bounds = new Bounds();
		bounds.SetMinMax(cam.ScreenToWorldPoint(new Vector3(0, 0, depth)), cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, depth)));
		return bounds;
	}

	public Bounds GetSpriteOnScreenBounds(GameObject go)
	{
		PackedSprite sprite = go.GetComponent<PackedSprite>();
		Vector3 scale = go.transform.lossyScale;
		return ClipToScreen(new Bounds(go.transform.position, new Vector3(sprite.width * scale.x, sprite.height * scale.y, 0)));
	}

	public Bounds GetOnScreenBounds(GameObject go)
	{
		return ClipToScreen(go.renderer.bounds);
	}

	private Bounds ClipToScreen(Bounds bounds)
	{
		Bounds screen = GetScreenBounds(bounds.center.z);
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		min.x = Mathf.Max(min.x, screen.min.x);
		min.y = Mathf.Max(min.y, screen.min.y);
		max.x = Mathf.Max(Mathf.Min(max.x, screen.max.x), min.x);
		max.y = Mathf.Max(Mathf.Min(max.y, screen.max.y), min.y);
		bounds.SetMinMax(min, max);
		return bounds;
	}

	public GameObject AddObjectToScene(GameObject prefab, Vector3 pos)
	{
		GameObject obj = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
		m_Objects.Add(obj);
		return obj;
	}

	/// <summary>
	/// A negative score is a charged miss and costs a life; 0 is a miss that costs nothing.
	/// </summary>
	public void HitOrMiss(MovingObject obj, int score)
	{
		if (score == 0)
		{
			return;
		}

		ShowPoints(obj.transform.position, score, 1);

		if (score < 0 && m_GameState == GameState.GAME_PLAYING)
		{
			m_nLives--;
			m_LivesGUI.SetLife(m_nLives);
			if (m_nLives <= 0)
			{
				m_GameState = GameState.GAME_OVER;
				HighScores.AddScore(m_GameType, m_nScore, m_Wave);
				Application.LoadLevel("leaderboard");
			}
		}
	}

	public void InvaderDestroyedCallback(GameObject obj, float multiplier)
	{
		MovingObject mo = obj.GetComponent<MovingObject>();
		ShowPoints(obj.transform.position, (int)(mo.GetScoreValue() * multiplier), (int)multiplier);
	}

	/// <summary>
	/// The object dies by itself on the shield and scores nothing.
	/// </summary>
	public void InvaderHitShield(MovingObject obj)
	{
	}

	private void ShowPoints(Vector3 pos, int points, int multiplier)
	{
		m_nScore += points;
		if (m_nScore < 0)
		{
			m_nScore = 0;
		}

		// Kept on screen, so a miss below the bottom edge still shows.
		Bounds screen = GetScreenBounds(pos.z);
		pos.x = Mathf.Min(Mathf.Max(pos.x, screen.min.x + 1.0f), screen.max.x - 1.0f);
		pos.y = Mathf.Min(Mathf.Max(pos.y, screen.min.y + 1.0f), screen.max.y - 1.0f);

		GameObject text = (GameObject)Instantiate(m_PointText, pos, Quaternion.identity);
		text.GetComponent<SpriteText>().Text = points.ToString();
		PointText pointText = text.GetComponent<PointText>();
		if (points < 0)
		{
			pointText.Invert();
		}
		else
		{
			pointText.SetScale(multiplier);
		}
	}

	public void ChargeStart(Satellite.SatelliteType type)
	{
		m_Charges.Add(type);
		m_Station.SetChargeType(type);

		switch (type)
		{
		case Satellite.SatelliteType.CHARGE:
			if (m_nShotLevel < 5)
			{
				m_nShotLevel++;
			}
			m_ChargeMeter.SetChargeLevel(m_nShotLevel);
			break;
		case Satellite.SatelliteType.FREEZE:
			FreezeAll(true);
			break;
		}
	}

	public void ChargeDone()
	{
		Satellite.SatelliteType type = m_Charges[0];
		m_Charges.RemoveAt(0);

		switch (type)
		{
		case Satellite.SatelliteType.FREEZE:
			FreezeAll(m_Charges.Contains(Satellite.SatelliteType.FREEZE));
			break;
		case Satellite.SatelliteType.DEATH:
			foreach (GameObject obj in m_Objects.ToArray())
			{
				MovingObject mo = obj.GetComponent<MovingObject>();
				if (mo.GetObjectType() != ObjectType.SATELLITE)
				{
					mo.Hit();
				}
			}
			break;
		}

		m_Station.SetChargeType(m_Charges.Count > 0 ? m_Charges[m_Charges.Count - 1] : Satellite.SatelliteType.CHARGE);
	}

	private void FreezeAll(bool freeze)
	{
		foreach (GameObject obj in m_Objects)
		{
			obj.GetComponent<MovingObject>().Freeze(freeze);
		}
	}
}
