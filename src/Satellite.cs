/*
 * Moves a satellite across the screen on an arc and, when it is touched or targeted, charges for a
 * fixed time before going dark. Start picks the side, height, arc and scale by type: CHARGE and
 * FREEZE enter from the left, DEATH from the right. On the first touch while ACTIVATED,
 * SetSatelliteState(CHARGING) notifies the game, plays a sound and emits the particles.
 * ChargeStation then lays those particles out each frame while the satellite holds still. When the
 * charge time runs out, Deactivate swaps its materials and returns it to ALIVE, and the game
 * receives ChargeDone.
 */
using UnityEngine;

public class Satellite : MovingObject {

	public enum SatelliteState {
		ACTIVATED,
		CHARGING,
		DEACTIVATED,
	};
	
	public enum SatelliteType {
		CHARGE,
		FREEZE,
		DEATH,
	};
	private SatelliteState m_nSatelliteState;
	
	
	public SatelliteType m_SatelliteType;
	public bool m_bStartDeactivated;
	
	public float m_VelocityXMin = 0.5f;
	public float m_VelocityXVariance = 0.5f;
	

	public GameObject target;
	
	public Light startLight;
	public Light endLight;
	private Vector3 m_poffset = Vector3.zero;

	private Perlin m_Noise;
	private Particle[] particles;
	private Vector3 deathPosLeft = Vector3.zero;
	private Vector3 deathPosRight = Vector3.zero;

	private float m_fChargeTimeLeft;
	public float m_ChargeTime = 3.0f;

	public int num_particles = 100;
	public float speed = 1.0f;
	public float scale = 1.0f;

	private float m_fScaleStep;
	private Vector3 m_vScale;

	void Start () {
		
		m_ObjectType = AdriftGame.ObjectType.SATELLITE;
	
		m_nSatelliteState = SatelliteState.ACTIVATED;
		if( m_bStartDeactivated ) {
			Deactivate();
		}

		velocity.x = m_pGame.CalcSpeed(m_VelocityXMin, m_VelocityXVariance);

		// The fly time is how long the combined width of screen and satellite takes to cross at
		// the horizontal speed, so the arc and the scaling are timed to the crossing.
		float cwidth = m_stScreenBounds.size.x + renderer.bounds.size.x;
		float flytime = cwidth / velocity.x;

		float cx = m_stScreenBounds.min.x - renderer.bounds.size.x / 2.0f;
		float cy = Random.Range(-4.0f, 3.0f);

		// charge sat stats
		acceleration.y = m_pGame.m_Gravity;
		// With constant acceleration a over fly time T, an upward start of -0.5·a·T brings the
		// height back to its start exactly at T. For example, a = -1 and T = 10 give 5 upward,
		// peaking 12.5 higher at T/2.
		velocity.y = -0.5f * acceleration.y * flytime;

		if(m_SatelliteType == SatelliteType.FREEZE) {
			cx = m_stScreenBounds.min.x - renderer.bounds.size.x / 2.0f;
			cy = Random.Range(m_stScreenBounds.max.y - 10.0f, m_stScreenBounds.max.y - 6.0f);
			// FREEZE starts faster upward but has 2.5 times the acceleration, so after T it sits
			// 0.45·a·T² from its start height instead of back at it.
			velocity.y = -0.8f * acceleration.y * flytime;
			acceleration.y *= 2.5f;

			float scale_start = transform.localScale.x * 0.7f;
			float scale_end = transform.localScale.x * 1.1f;
			m_fScaleStep = (scale_end - scale_start) / flytime;
			m_vScale = new Vector3(scale_end, scale_end, scale_end);
			transform.localScale = m_vScale;		
		} else if(m_SatelliteType == SatelliteType.DEATH) {
			cx = m_stScreenBounds.max.x + renderer.bounds.size.x / 2.0f;
			cy = m_stScreenBounds.min.y + Random.Range(4.0f, 7.0f);
			velocity.x *= -1.0f;
			velocity.y = -1.8f * acceleration.y * flytime;
			acceleration.y *= 1.0f;

			float scale_start = transform.localScale.x * 0.6f;
			float scale_end = transform.localScale.x;
			// DEATH grows from 0.6 to the full prefab scale over the crossing. Move adds this step
			// each second and also takes 0.5 per second off velocity.y.
			m_fScaleStep = (scale_end - scale_start) / flytime;
			m_vScale = new Vector3(scale_start, scale_start, scale_start);
			transform.localScale = m_vScale;
		}

		transform.position = new Vector3(cx, cy, transform.position.z);

		SetInitialPosition();

		particleEmitter.emit = false;
	}
	
	void Update () {

		switch( m_pGame.GetGameState() )
		{
		case AdriftGame.GameState.GAME_TIPS_PAUSE:
		case AdriftGame.GameState.GAME_PAUSED:
		{
			break;
		}

		default:
		{
			UpdateSatellite();
			break;
		}
		};
	
	}
	
	void UpdateSatellite() {
		switch( m_ObjectState ) {
		
		case AdriftGame.ObjectState.SPAWN:
			SetState( AdriftGame.ObjectState.ALIVE );
			break;
		
		case AdriftGame.ObjectState.ALIVE:	
			Move();
		
			break;
		
		case AdriftGame.ObjectState.TOUCHED:
		case AdriftGame.ObjectState.TARGETED:
			
			// Only an ACTIVATED satellite starts charging; touching one that has already charged
			// falls to the default case, and it keeps moving.
			if(m_nSatelliteState == SatelliteState.ACTIVATED) {
				SetSatelliteState(SatelliteState.CHARGING);
			}
			
			switch(m_nSatelliteState) {
			case SatelliteState.CHARGING:
			{
				ChargeStation();
			
				// The satellite doesn't move while charging; with m_ChargeTime 3, the count drops
				// below zero after just over three seconds of unpaused frames.
				m_fChargeTimeLeft -= Time.deltaTime;
				if(m_fChargeTimeLeft < 0) {
					Deactivate();
					m_pGame.ChargeDone();
				}
				
				break;
			}
			
			default:
				Move();
				break;
			}
			break;
		
		case AdriftGame.ObjectState.DYING:
			break;
		
		case AdriftGame.ObjectState.DEAD:
			Destroy(gameObject);
			break;	
		};
	}
	
	void Move() {
		UpdateMovingObject();
		transform.Rotate(Vector3.forward, 60.0f * Time.deltaTime);
		if(m_SatelliteType == SatelliteType.DEATH) {
			m_vScale.x = m_vScale.y = m_vScale.z = m_vScale.z + m_fScaleStep * Time.deltaTime;
			transform.localScale = m_vScale;
			velocity.y -= 0.5f * Time.deltaTime;
			// DEATH crosses right to left, so it dies once its right edge passes the left bound;
			// the other types die once their left edge passes the right bound.
			if(transform.position.x + renderer.bounds.size.x / 2.0f < m_stScreenBounds.min.x) {
				SetState(AdriftGame.ObjectState.DEAD);
			}
		} else {
			if(m_SatelliteType == SatelliteType.FREEZE) {
				m_vScale.x = m_vScale.y = m_vScale.z = m_vScale.z - m_fScaleStep * Time.deltaTime;
				transform.localScale = m_vScale;
			}
			if(transform.position.x - renderer.bounds.size.x / 2.0f > m_stScreenBounds.max.x) {
				SetState(AdriftGame.ObjectState.DEAD);
			}
		}
	}
	
	
	void ChargeStation() {
		if (m_Noise == null)
			m_Noise = new Perlin ();
		
		float noise_time_x = Time.time * speed * 0.1365143f;
		float noise_time_y = Time.time * speed * 1.21688f;
		float noise_time_z = 0.0f;

		Vector3 startpos = transform.position;
		// The first vstep particles form the beam to the target. DEATH keeps a quarter for the
		// line, so 100 particles split into 75 and 25; the other types use all of them, and the
		// second loop never runs.
		int vstep = particles.Length;
		switch(m_SatelliteType) {
		case SatelliteType.CHARGE:
			startpos.x -= renderer.bounds.size.x * 0.15f;
			startpos.y -= renderer.bounds.size.y * 0.2f;
			break;
		case SatelliteType.FREEZE:	
			startpos.x -= renderer.bounds.size.x * 0.15f;
			startpos.y -= renderer.bounds.size.y * 0.2f;
			break;
		case SatelliteType.DEATH:
			startpos.x += renderer.bounds.size.x * 0.15f;
			startpos.y -= renderer.bounds.size.y * 0.2f;
			vstep = vstep * 3 / 4;
			break;
		}

		for(int i = 0; i < vstep; i++) {
			// p runs from 0 at the satellite toward 1 at the target, and it scales the noise
			// offset, so the beam is tight at the satellite and wobbles most near the target.
			float p = (float)i / vstep;
			Vector3 position = Vector3.Lerp(startpos, target.transform.position, p);
			m_poffset.x = m_Noise.Noise(noise_time_x + position.x, noise_time_x + position.y, noise_time_x + position.z);
			m_poffset.y = m_Noise.Noise(noise_time_y + position.x, noise_time_y + position.y, noise_time_y + position.z);
			m_poffset.z = m_Noise.Noise(noise_time_z + position.x, noise_time_z + position.y, noise_time_z + position.z);
			position += m_poffset * scale * p;
			particles[i].position = position;
			particles[i].color = Color.white;
			particles[i].energy = 1.0f;
		}

		// The line rises as the charge runs down: with full time left it sits on the bottom bound,
		// at half on the middle, and at zero on the top.
		float yline = m_stScreenBounds.min.y + m_stScreenBounds.size.y - m_fChargeTimeLeft * m_stScreenBounds.size.y / m_ChargeTime;

		deathPosLeft.x = m_stScreenBounds.min.x;
		deathPosLeft.y = yline;
		deathPosLeft.z = startpos.z;
		deathPosRight.x = m_stScreenBounds.max.x;
		deathPosRight.y = yline;
		deathPosRight.z = startpos.z;

		// One random size from 1 to 6 is chosen per frame and shared by every line particle, which
		// makes the line flicker.
		float addsize = 1.0f + 5.0f * Random.value;
		
		for(int i = vstep; i < particles.Length; i++) {
			float p = (float)(i - vstep) / (particles.Length - vstep);
			Vector3 position = Vector3.Lerp(deathPosLeft, deathPosRight, p);
			m_poffset.x = 0.0f;
			m_poffset.y = m_Noise.Noise(noise_time_y + position.x, noise_time_y + position.y, noise_time_y + position.z);
			m_poffset.z = 0.0f;
			position += m_poffset * scale;
			particles[i].position = position;
			particles[i].color = Color.white;
			particles[i].energy = 1.0f;
			particles[i].size = addsize;
		}
		
		// Writing the array back is what shows the new positions. The array is filled by the Emit
		// call when charging begins, so this method must not run before that.
		particleEmitter.particles = particles;
	}
	
	void SetSatelliteState( SatelliteState state ) {
		m_nSatelliteState = state;
		
		switch( state ) {
		case SatelliteState.CHARGING:
		{
			
			//we are in the charge state - notify game to adjust shot level
			m_pGame.ChargeStart(m_SatelliteType);
		
			// The charge pitch rises by a tenth for each shot level above 1, so level 3 gives 1.2.
			float pitch = 1.0f + ( m_pGame.GetShotLevel() - 1.0f ) * 0.1f;
			m_pGame.m_SoundManager.SetPitch(SoundManager.SoundTypes.CHARGE, pitch);
			
			m_fChargeTimeLeft = m_ChargeTime;
			particleEmitter.Emit(num_particles);
			particles = particleEmitter.particles;

			switch(m_SatelliteType) {
			case SatelliteType.DEATH:
				m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.SAT_DEATH);
				break;
			case SatelliteType.FREEZE:
				m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.SAT_FREEZE);
				break;
			default:
				m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.CHARGE);
				break;
			}
		
			break;
		}
		
		case SatelliteState.DEACTIVATED:
			particleEmitter.emit = false;
			particleEmitter.ClearParticles();
			break;
		};
	}
	
	public bool canTouch() {
		if( m_nSatelliteState == SatelliteState.ACTIVATED )
			return true;
		
		return false;
	}
	
	public bool isCharging() {
		if(m_nSatelliteState == SatelliteState.CHARGING && m_SatelliteType == SatelliteType.CHARGE)
			return true;
		
		return false;
	}
	
	void Deactivate() {
		Material[] materials = renderer.materials;
		// Swapping the first two materials gives the inactive look; the renderer needs at least
		// two materials, and any beyond two are dropped.
		Material[] materialsInv = new Material[2]{ materials[1], materials[0]};
		renderer.materials = materialsInv;
		SetState(AdriftGame.ObjectState.ALIVE);
		SetSatelliteState( SatelliteState.DEACTIVATED );
	}
	
	public override Bounds GetBounds()
	{		
		m_OnscreenBounds = m_pGame.GetOnScreenBounds( gameObject );		
		return( m_OnscreenBounds );	
	}
}
