/*
 * Spins the station on every unpaused frame, switches its particle material to match a satellite
 * type, and fires lasers at touched objects. Shoot changes each TOUCHED object to TARGETED, spawns
 * a laser prefab aimed at it, and plays at most one regular and one save laser sound per call.
 * Start caches the renderer's materials, so it must run before SetChargeType.
 */
using UnityEngine;

public class Station : MonoBehaviour
{
	public GameObject m_Laser;
	public GameObject m_SaveLaser;
	public GameObject m_MeteorLaser;
	
	private Material[] m_StationParticleMaterials;
	
	private AdriftGame m_pGame;
	
	private GameObject[] m_aLasers;
	
	void Start()
	{	
		m_pGame = Camera.main.GetComponent<AdriftGame>();
		
		// SetChargeType reads indices 0 to 2, so the particle renderer needs at least three
		// materials.
		m_StationParticleMaterials = GetComponent<ParticleRenderer>().materials;
		
		SetChargeType(Satellite.SatelliteType.CHARGE);
	}
	
	void Update()
	{
		AdriftGame.GameState eState = m_pGame.GetGameState();
		
		switch (eState)
		{
		case AdriftGame.GameState.GAME_TIPS_PAUSE:
		case AdriftGame.GameState.GAME_PAUSED:
			break;
			
		default:			
			transform.Rotate(0,Time.deltaTime*10, 0);
			transform.RotateAround(Vector3.down, Time.deltaTime/4.0f);
			
			break;
		}
	}
	
	public void SetChargeType( Satellite.SatelliteType type )
	{
		// A type without a case leaves this single slot null.
		Material[] materialUsed = new Material[1];
		switch (type)
		{
		case Satellite.SatelliteType.CHARGE:
			materialUsed[0] = m_StationParticleMaterials[0];
			break;
		
		case Satellite.SatelliteType.DEATH:
			materialUsed[0] = m_StationParticleMaterials[1];
			break;
		
		case Satellite.SatelliteType.FREEZE:
			materialUsed[0] = m_StationParticleMaterials[2];
			break;
		}
		
		
		ParticleRenderer pr = GetComponent<ParticleRenderer>();
		pr.materials = materialUsed;
	}
	
	public void Shoot(GameObject[] invaders)
	{
		bool bRegularLaser = false;
		bool bSaveLaser = false;
		
		// Touched objects are counted before any of them changes state. For example, three touched
		// objects give each one SetMultiplier(3); counting inside the second loop would give 1, 2
		// and 3 instead.
		int nTargeted = 0;
		for (int i = 0; i < invaders.Length; i++)
        {		
			GameObject obj = invaders[i];
			if (obj == null)
				continue;
			
			MovingObject mo = obj.GetComponent<MovingObject>();
			if (mo.GetState() == AdriftGame.ObjectState.TOUCHED)
			{
				nTargeted++;
			}
		}
		
		foreach (GameObject obj in invaders)
        {		
			if (obj == null)
				continue;
			
			MovingObject mo = obj.GetComponent<MovingObject>();
			if (mo.GetState() != AdriftGame.ObjectState.TOUCHED)
				continue;
			
			mo.SetState(AdriftGame.ObjectState.TARGETED);
			
			GameObject laserObj = null;
			switch (mo.GetObjectType())
			{
			// Cows, pigs and meteors get save lasers, and every other object type gets the regular
			// laser.
			case AdriftGame.ObjectType.COW:
			case AdriftGame.ObjectType.SPACE_COW:
			case AdriftGame.ObjectType.SPACE_PIG:
			{
				bSaveLaser = true;
				laserObj = (GameObject)Instantiate(m_SaveLaser, transform.position, Quaternion.identity);
				break;
			}
			
			case AdriftGame.ObjectType.METEOR:
			{
				bSaveLaser = true;
				laserObj = (GameObject)Instantiate(m_MeteorLaser, transform.position, Quaternion.identity);
				break;
			}
			
			default:
			{
				bRegularLaser = true;
				laserObj = (GameObject)Instantiate(m_Laser, transform.position, Quaternion.identity);
				break;
			}
			}
			
			Laser laser = laserObj.GetComponent<Laser>();
			laser.SetTarget(obj);
			mo.SetMultiplier(nTargeted);
			laser.SetState(AdriftGame.ObjectState.ALIVE);
			
			
		}
		
		// Each sound plays at most once after the loop, however many lasers were spawned.
		if (bRegularLaser)
			m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.LASER);
		
		if (bSaveLaser)
			m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.SAVE_LASER);
	}
}
