/*
 * Builds one GameObject with an AudioSource for each clip in Start and stores it in a dictionary
 * under a string key. Callers ask for sounds by SoundTypes, and GetSoundObject maps each request
 * to one of these objects, sometimes choosing a random variant or a random pitch. Update checks
 * the game state every frame: it pauses looping sources and resumes them, stops them at game over,
 * and keeps the warning sound going during the camera states. Tractor beam plays are counted, so
 * the shared looping source stops only when every play has been matched by a stop. Start must run
 * before PlaySound, StopSound or SetVolume, because the dictionary is null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{	
	public AudioClip m_Laser;
	public AudioClip m_SaveLaser;
	
	public AudioClip m_Explode1;
	public AudioClip m_Explode2;
	public AudioClip m_Explode4;	
	public AudioClip m_ExplodeMine;
	public AudioClip m_ExplodeMech;
	public AudioClip m_MineSplit;
	
	public AudioClip m_TractorBeam;
	
	public AudioClip m_AirlockLaunch;
	
	public AudioClip m_CowAbduct1;
	public AudioClip m_CowAbduct2;
	public AudioClip m_CowFall1;
	public AudioClip m_CowFall2;
	
	public AudioClip m_TargetShip;
	public AudioClip m_Charge;
	public AudioClip m_AlienScream;
	public AudioClip m_Squish;
	
	public AudioClip m_Fart1;
	public AudioClip m_Fart2;
	public AudioClip m_Fart3;
	
	public AudioClip m_SuckDone;
	
	public AudioClip m_ShieldEarth;
	public AudioClip m_ShieldAlien;
	
	public AudioClip m_SatDeath;
	public AudioClip m_SatFreeze;
	
	public AudioClip m_Warning;
		
	private AdriftGame m_pGame;
	
	/// <summary>
	/// Number of tractor beam plays not yet stopped: each PlaySound or PlaySoundDelay adds one and
	/// each StopSound takes one away. For example, two plays and one stop leave 1, so the beam
	/// keeps sounding.
	/// </summary>
	private int m_nTBPlayCount;
	
	/// <summary>
	/// GetSoundObject reads this dictionary with the same literal keys that Start registers, so
	/// renaming a key in only one of those places throws KeyNotFoundException at lookup.
	/// </summary>
	private Dictionary<string, GameObject> m_SoundObjects = null;
	/// <summary>
	/// Keys of the looping sources that Update paused, so the same sources can be replayed and the
	/// list cleared on resume.
	/// </summary>
	private List<string> m_PausedSounds = null;
	
	/// <summary>
	/// These two flags make Update act once per state change rather than on every frame the state
	/// lasts.
	/// </summary>
	private bool m_bIsPaused = false;
	private bool m_bIsGameOver = false;
	private bool m_bIsRepeating = false;
	private int m_nRepeats = 0;
	
	/// <summary>
	/// Several requests share one source: ALIEN_SPLAT and EXPLODE_MECH both use m_ExplodeMech, and
	/// ALIEN_SQUISH and COW_SQUISH both use m_Squish. Playing one of a pair therefore cuts off the
	/// other.
	/// </summary>
	public enum SoundTypes
	{
		LASER,
		SAVE_LASER,
		EXPLODE,
		EXPLODE_BIG,
		EXPLODE_MINE,
		EXPLODE_MECH,
		ALIEN_SPLAT,
		ALIEN_SCREAM,
		ALIEN_SQUISH,
		MINE_SPLIT,
		TRACTOR_BEAM,
		AIRLOCK_LAUNCH,
		COW_ABDUCT,
		COW_FALL,
		COW_SQUISH,		
		TARGET_SHIP,
		CHARGE,
		FART,
		SUCK_DONE,
		SHIELD_EARTH,
		SHIELD_ALIEN,
		SAT_DEATH,
		SAT_FREEZE,
		WARNING,		
		
		NUM_SOUNDS		
	}
	
	void Start()
	{	
		m_pGame = Camera.main.GetComponent<AdriftGame>();
		
		// NUM_SOUNDS serves only as an initial capacity here; the dictionary grows if more keys
		// are added.
		m_SoundObjects = new Dictionary<string, GameObject>((int)SoundTypes.NUM_SOUNDS);
		m_PausedSounds = new List<string>((int)SoundTypes.NUM_SOUNDS);
				
		m_nTBPlayCount = 0;
		
		CreateSoundObject(m_Laser, "m_Laser");
		CreateSoundObject(m_SaveLaser, "m_SaveLaser");
		
		CreateSoundObject(m_Explode1, "m_Explode1");
		CreateSoundObject(m_Explode2, "m_Explode2");
		CreateSoundObject(m_Explode4, "m_Explode4");
		CreateSoundObject(m_ExplodeMine, "m_ExplodeMine");
		CreateSoundObject(m_ExplodeMech, "m_ExplodeMech");
		CreateSoundObject(m_MineSplit, "m_MineSplit");
		
		// The tractor beam and the two shield sounds are the only looping sources; the pause,
		// resume and game-over handling in Update acts on looping sources alone, so one-shot
		// sounds finish on their own.
		CreateSoundObject(m_TractorBeam, "m_TractorBeam", true);
		
		CreateSoundObject(m_AirlockLaunch, "m_AirlockLaunch");
		
		CreateSoundObject(m_CowAbduct1, "m_CowAbduct1");
		CreateSoundObject(m_CowAbduct2, "m_CowAbduct2");
		CreateSoundObject(m_CowFall1, "m_CowFall1");
		CreateSoundObject(m_CowFall2, "m_CowFall2");
		
		CreateSoundObject(m_TargetShip, "m_TargetShip");
		CreateSoundObject(m_Charge, "m_Charge");
		CreateSoundObject(m_AlienScream, "m_AlienScream");
		CreateSoundObject(m_Squish, "m_Squish");
		
		CreateSoundObject(m_Fart1, "m_Fart1");
		CreateSoundObject(m_Fart2, "m_Fart2");
		CreateSoundObject(m_Fart3, "m_Fart3");
		
		CreateSoundObject(m_SuckDone, "m_SuckDone");
		
		CreateSoundObject(m_ShieldEarth, "m_ShieldEarth", true);
		CreateSoundObject(m_ShieldAlien, "m_ShieldAlien", true);
		
		CreateSoundObject(m_SatDeath, "m_SatDeath");
		CreateSoundObject(m_SatFreeze, "m_SatFreeze");
		
		CreateSoundObject(m_Warning, "m_Warning");		
	}
	
	void Update()
	{
		AdriftGame.GameState eState = m_pGame.GetGameState();
		switch (eState)
		{
		case AdriftGame.GameState.GAME_TIPS_PAUSE:
		case AdriftGame.GameState.GAME_PAUSED:
		
			// Only sources that are both playing and looping are paused, and their keys are
			// recorded so resume touches nothing else.
			if (!m_bIsPaused)
			{
				m_bIsPaused = true;
				
				foreach (KeyValuePair<string, GameObject> entry in m_SoundObjects)
	            {
					GameObject obj = entry.Value;
					
					if (obj)
					{						
						if (obj.audio.isPlaying && obj.audio.loop)
						{
							obj.audio.Pause();
							
							m_PausedSounds.Add(entry.Key);
						}
					}
				}
			}						
			break;
		
		case AdriftGame.GameState.GAME_LAUNCH_IDLE:
		case AdriftGame.GameState.GAME_PLAYING:
		
			if (m_bIsPaused)
			{
				m_bIsPaused = false;
				
				foreach (string key in m_PausedSounds)
	            {
					GameObject obj = m_SoundObjects[key];
					
					if (obj)
					{						
						// The isPlaying test skips a remembered loop that was already restarted,
						// for example by PlaySound during the pause.
						if (!obj.audio.isPlaying && obj.audio.loop)
						{
							obj.audio.Play();
						}
					}
				}
				
				m_PausedSounds.Clear();
			}
			break;
			
		case AdriftGame.GameState.GAME_OVER:
		case AdriftGame.GameState.GAME_OVER_MENU:
		
			// Looping sources are stopped outright rather than paused, and this flag stays set
			// until GAME_STARTING clears it.
			if (!m_bIsGameOver)
			{
				m_bIsGameOver = true;
				
				foreach (KeyValuePair<string, GameObject> entry in m_SoundObjects)
	            {
					GameObject obj = entry.Value;
					
					if (obj)
					{						
						if (obj.audio.isPlaying && obj.audio.loop)
						{
							obj.audio.Stop();
						}
					}
				}
			}
			break;
			
		case AdriftGame.GameState.GAME_STARTING:
		
			// A new game zeroes the tractor beam count, because loops stopped here got no matching
			// StopSound calls. Coming from a pause instead, the remembered keys are dropped so old
			// loops are not revived.
			if (m_bIsGameOver)
			{
				m_bIsGameOver = false;
				m_nTBPlayCount = 0;
			}
			else if (m_bIsPaused)
			{
				m_bIsPaused = false;
				
				m_nTBPlayCount = 0;
				
				m_PausedSounds.Clear();
			}
			break;
			
		case AdriftGame.GameState.GAME_CAMERAUP:
		case AdriftGame.GameState.GAME_CAMERAWAIT:
		case AdriftGame.GameState.GAME_CAMERADOWN:
					
			// The warning clip does not loop, so it is restarted whenever it ends, making it
			// repeat until the camera states end.
			GameObject warningObj = GetSoundObject(SoundTypes.WARNING);
			if (warningObj) 
			{
				if (!warningObj.audio.isPlaying)
					warningObj.audio.Play();
			}
			break;			
		}
	}
	
	/// <summary>
	/// Each source is created without playOnAwake, so nothing sounds until a Play call.
	/// Dictionary.Add throws on a duplicate key, so every key passed must be distinct.
	/// </summary>
	private void CreateSoundObject( AudioClip clip, string key, bool loop ) 
	{
		GameObject inst = new GameObject();
        inst.AddComponent<AudioSource>();
		
		inst.audio.clip = clip;
		inst.audio.playOnAwake = false;
		
		if (loop)
		{
			inst.audio.loop = true;
		}
		
		m_SoundObjects.Add(key, inst);
	}
	
	private void CreateSoundObject( AudioClip clip, string key ) 
	{
		CreateSoundObject(clip, key, false);
	}
	
	/// <summary>
	/// One random value is drawn per call and shared by the variant choices. For example, 0.3
	/// selects m_Explode1 for EXPLODE, m_CowAbduct1 for COW_ABDUCT and m_Fart1 for FART; the 0.34
	/// and 0.67 cut points split FART into roughly thirds. Explosion and alien cases write a fresh
	/// random pitch on every call. NUM_SOUNDS has no case and yields null.
	/// </summary>
	private GameObject GetSoundObject( SoundTypes type )
	{
		GameObject obj = null;
		float smallRand = Random.value;
		
		switch (type)
		{
			case SoundTypes.LASER:
				obj = m_SoundObjects["m_Laser"];
				break;
			
			case SoundTypes.SAVE_LASER:
				obj = m_SoundObjects["m_SaveLaser"];
				break;
				
			case SoundTypes.EXPLODE:
				if (smallRand < 0.5f)
					obj = m_SoundObjects["m_Explode1"];
				else
					obj = m_SoundObjects["m_Explode2"];
				
				obj.audio.pitch = Random.Range(1.0f, 1.25f);
				break;
			
			case SoundTypes.EXPLODE_BIG:				
				obj = m_SoundObjects["m_Explode4"];
				obj.audio.pitch = Random.Range(1.0f, 1.25f);
				break;
			
			case SoundTypes.EXPLODE_MINE:
				obj = m_SoundObjects["m_ExplodeMine"];
				obj.audio.pitch = Random.Range(1.0f, 1.25f);
				break;
			
			case SoundTypes.EXPLODE_MECH:
				obj = m_SoundObjects["m_ExplodeMech"];
				obj.audio.pitch = Random.Range(0.9f, 1.2f);
				break;
			
			// Same source as EXPLODE_MECH but pitched down to 0.5–0.7; the pitch stays on the
			// source until another case or SetPitch changes it.
			case SoundTypes.ALIEN_SPLAT:
				obj = m_SoundObjects["m_ExplodeMech"];
				obj.audio.pitch = Random.Range(0.5f, 0.7f);
				break;
			
			case SoundTypes.ALIEN_SCREAM:
				obj = m_SoundObjects["m_AlienScream"];
				obj.audio.pitch = Random.Range(0.95f, 1.05f);
				break;
				
			case SoundTypes.ALIEN_SQUISH:
				obj = m_SoundObjects["m_Squish"];
				obj.audio.pitch = Random.Range(0.8f, 1.75f);
				break;
				
			case SoundTypes.MINE_SPLIT:
				obj = m_SoundObjects["m_MineSplit"];
				break;
			
			case SoundTypes.TRACTOR_BEAM:				
				obj = m_SoundObjects["m_TractorBeam"];
				break;
			
			case SoundTypes.AIRLOCK_LAUNCH:
				obj = m_SoundObjects["m_AirlockLaunch"];
				break;
			
			case SoundTypes.COW_ABDUCT:
				
				if (smallRand < 0.5f)
					obj = m_SoundObjects["m_CowAbduct1"];
				else
					obj = m_SoundObjects["m_CowAbduct2"];
				break;
				
			case SoundTypes.COW_FALL:
				
				if (smallRand < 0.5f)
					obj = m_SoundObjects["m_CowFall1"];
				else
					obj = m_SoundObjects["m_CowFall2"];
				break;
			
			case SoundTypes.COW_SQUISH:
				obj = m_SoundObjects["m_Squish"];
				break;
			
			case SoundTypes.TARGET_SHIP:
				obj = m_SoundObjects["m_TargetShip"];
				break;
			
			case SoundTypes.CHARGE:
				obj = m_SoundObjects["m_Charge"];
				break;
			
			case SoundTypes.FART:
				
				if (smallRand < 0.34f)
					obj = m_SoundObjects["m_Fart1"];
				else if (smallRand < 0.67f)
					obj = m_SoundObjects["m_Fart2"];
				else
					obj = m_SoundObjects["m_Fart3"];
					
				break;
				
			case SoundTypes.SUCK_DONE:
				obj = m_SoundObjects["m_SuckDone"];
				break;
			
			case SoundTypes.SHIELD_EARTH:
				obj = m_SoundObjects["m_ShieldEarth"];
				break;
			
			case SoundTypes.SHIELD_ALIEN:
				obj = m_SoundObjects["m_ShieldAlien"];
				break;
			
			case SoundTypes.SAT_DEATH:
				obj = m_SoundObjects["m_SatDeath"];
				break;
			
			case SoundTypes.SAT_FREEZE:
				obj = m_SoundObjects["m_SatFreeze"];
				break;
				
			case SoundTypes.WARNING:
				obj = m_SoundObjects["m_Warning"];
				break;
		}
		
		return obj;
	}
	
	/// <summary>
	/// Clamps to the AudioSource range, so 1.5 becomes 1.0 and -0.2 becomes 0.0, then applies the
	/// value to every source.
	/// </summary>
	public void SetVolume( float volume )
	{
		if (volume < 0.0f)
			volume = 0.0f;
		
		if (volume > 1.0f)
			volume = 1.0f;

		foreach (KeyValuePair<string, GameObject> entry in m_SoundObjects)
        {
			GameObject inst = entry.Value;
			inst.audio.volume = volume;
		}
	}
	
	/// <summary>
	/// For a type with variants, only the variant this call happens to pick is changed. For types
	/// whose case draws a random pitch, the next play request overwrites the value set here.
	/// </summary>
	public void SetPitch( SoundManager.SoundTypes type, float pitch )
	{
		GameObject obj = GetSoundObject(type);
		if (obj)
		{
			obj.audio.pitch = pitch;
		}
	}
	
	/// <summary>
	/// A playing source is stopped first, so a repeat request restarts the clip from its beginning
	/// instead of overlapping it.
	/// </summary>
	public void PlaySound( SoundManager.SoundTypes type )
	{
		if (type == SoundTypes.TRACTOR_BEAM)
			m_nTBPlayCount++;
		
		GameObject obj = GetSoundObject(type);
		if (obj)
		{
			if (obj.audio.isPlaying)
				obj.audio.Stop();
			
			obj.audio.Play();
		}
	}
	
	/// <summary>
	/// The delay goes to AudioSource.Play(ulong), which counts it in samples rather than seconds.
	/// </summary>
	public void PlaySoundDelay( SoundManager.SoundTypes type, ulong delay )
	{
		if (type == SoundTypes.TRACTOR_BEAM)
			m_nTBPlayCount++;
		
		GameObject obj = GetSoundObject(type);
		if (obj)
		{
			if (obj.audio.isPlaying)
				obj.audio.Stop();
			
			obj.audio.Play(delay);
		}
	}
	
	/// <summary>
	/// The tractor beam count drops before the check, and the source stops only at zero or below.
	/// For example, play, play, stop leaves 1 and the beam keeps playing; the second stop brings it
	/// to 0 and silences it.
	/// </summary>
	public void StopSound( SoundManager.SoundTypes type )
	{
		if (type == SoundTypes.TRACTOR_BEAM)
			m_nTBPlayCount--;
		
		GameObject obj = GetSoundObject(type);
		if (obj)
		{
			if (obj.audio.isPlaying)
			{
				if (type == SoundTypes.TRACTOR_BEAM)
				{
					if (m_nTBPlayCount <= 0)
						obj.audio.Stop();
				}
				else
				{
					obj.audio.Stop();
				}
			}
			
			// A paused loop reports not playing; dropping it from the paused list keeps it stopped.
			if (type != SoundTypes.TRACTOR_BEAM || m_nTBPlayCount <= 0)
				m_PausedSounds.RemoveAll(key => m_SoundObjects[key] == obj);
		}
	}
	
	public void PlayWarningRepeat()
	{
		m_bIsRepeating = true;
		m_nRepeats = 0;
	}
}
