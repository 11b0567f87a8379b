/*
 * Drives an object that rises toward a target while resizing, then hangs and falls once released.
 * Start gives it a small scale, random rise and fall speeds, and one of three looks with roughly
 * equal odds. On each frame when the game is neither paused nor starting, UpdatePod plays the
 * animation for that look and calls Move. While abducting, Move does nothing until SetTarget has
 * supplied a target. SetAbductState(HANGING_OUT) stops the rise and resets the scale, and Move
 * later hands the object over to game gravity in FALLING.
 */
using UnityEngine;

public class Portolet : MovingObject {
	public enum AbductState {	
		ABDUCTING,
		HANGING_OUT,
		FALLING,
	};
		
	private AbductState m_AbductState;
	

	public enum PortoletType {
		PORTOLET_1,
		PORTOLET_2,
		TOILET,
	};

	private PortoletType m_PortoletType;
	private GameObject m_Target;

	
	private int PortoletSpriteAnimPort1 = 0;
	private int PortoletSpriteAnimPort2 = 1;
	private int PortoletSpriteAnimToilet = 2;

	public float m_VelocityYMin = 2.0f;
	public float m_VelocityYVariance = 1.0f;

	public float m_FallVelMin = -0.1f;
	public float m_FallVelVariance = -0.3f;
	private float m_fFallVel;

	void Start () {
		m_ObjectType = AdriftGame.ObjectType.PORTOLET;

		SetAbductState( AbductState.ABDUCTING);
		transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		velocity.y = m_pGame.CalcSpeed(m_VelocityYMin, m_VelocityYVariance);
		m_fFallVel = m_pGame.CalcSpeed(m_FallVelMin, m_FallVelVariance);
		SetInitialPosition();
		SetState(AdriftGame.ObjectState.ALIVE);
		// The unit range is split at 0.34 and 0.67, so each type comes up about a third of the
		// time; a roll of 0.5 gives PORTOLET_2.
		float randNum = Random.value;
		if( randNum < 0.34f )
		{
			m_PortoletType = PortoletType.PORTOLET_1;
		}
		else if( randNum < 0.67f )
		{
			m_PortoletType = PortoletType.PORTOLET_2;
		}
		else
		{
			m_PortoletType = PortoletType.TOILET;
		}
	}
	
	void Update () {
		switch( m_pGame.GetGameState() )
		{
		case AdriftGame.GameState.GAME_TIPS_PAUSE:
		case AdriftGame.GameState.GAME_PAUSED:
		{
			break;
		}
		
		case AdriftGame.GameState.GAME_STARTING:
		{
			break;
		}

		default:
		{
			UpdatePod();
			break;
		}
		};
	}

	void UpdatePod() {

		switch( m_ObjectState ) {
		
		case AdriftGame.ObjectState.SPAWN:
			Move();
			break;
		
		case AdriftGame.ObjectState.ALIVE:
			{
				switch( m_PortoletType )
				{
				
				case PortoletType.PORTOLET_1:
				{
					// The animation starts only if it isn't already playing, so calling this every
					// frame doesn't restart it.
					if( m_pSprite.CurAnimIndex != PortoletSpriteAnimPort1 )
					{
						m_pSprite.PlayAnim( PortoletSpriteAnimPort1 );
						
					}
					break;
				}
				
				case PortoletType.PORTOLET_2:
				{
					
					if( m_pSprite.CurAnimIndex != PortoletSpriteAnimPort2 )
					{
						m_pSprite.PlayAnim( PortoletSpriteAnimPort2 );
						
					}
					break;
				}
				
				case PortoletType.TOILET:
				{
					if( m_pSprite.CurAnimIndex != PortoletSpriteAnimToilet )
					{
						m_pSprite.PlayAnim( PortoletSpriteAnimToilet );
						
					}
					break;
				}
				
				}				
				Move();
			}
			break;
		
		case AdriftGame.ObjectState.TOUCHED:
		case AdriftGame.ObjectState.TARGETED:
			Move();
			break;
		
		// DYING lasts one frame: it plays one explosion sound and one particle burst, and the next
		// frame's DEAD case destroys the object.
		case AdriftGame.ObjectState.DYING: 
			SetState(AdriftGame.ObjectState.DEAD);
			m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.EXPLODE);
			SpawnDyingParticles();
			break;
		
		case AdriftGame.ObjectState.DEAD:
			Destroy(gameObject);
			break;	
		};
	}	
	
	void Move() {
		if( m_bIsFrozen )
		{
			return;
		}

		if( m_Target == null && m_AbductState == AbductState.ABDUCTING )
		{
			return;
		}

		switch ( m_AbductState ) {
		
		case AbductState.ABDUCTING:
		{
				
			UpdateMovingObject();
				
			// This works out to 0.8 * velocity.y / 3 per second, so at velocity.y 3 the scale
			// grows by 0.8 per second, from 0.2 to 1.0 in about a second.
			float growAmount = ( 0.8f / ( 3.0f / velocity.y ) * Time.deltaTime);
						
			Vector3 targetToThis = m_Target.transform.position - transform.position;
			// Each second removes a share of the scale above 0.2. At velocity.y 2 and scale 1.0
			// that is 0.4 per second at first, and the rate slows as the scale nears 0.2.
			float shrinkAmount = ( transform.localScale.x - 0.2f ) / ( 4.0f / velocity.y ) * Time.deltaTime;
			// The object shrinks once the target is less than 4 units above it; otherwise it grows
			// up to 1 and snaps back to exactly 1 if it overshoots.
			if( ( m_Target != null) && targetToThis.y < 4.0f )
			{
				transform.localScale -= new Vector3( shrinkAmount, shrinkAmount, shrinkAmount );
			}
			else if( transform.localScale.x < 1.0f )
			{
				transform.localScale += new Vector3( growAmount, growAmount, growAmount );	
			}
			else if( transform.localScale.x > 1.0f )
			{
				transform.localScale = Vector3.one;	
			}
		}
		break;
		
		case AbductState.HANGING_OUT:
		{
			
			// Once the speed passes below the stored fall speed, velocity is clamped to it, game
			// gravity takes over and the state becomes FALLING.
			if( velocity.y < m_fFallVel )			
			{
				velocity.y = m_fFallVel;
				acceleration.y = m_pGame.m_Gravity;
				SetAbductState( AbductState.FALLING );
			}
			
			UpdateMovingObject();
			
			CheckIfMissed( false );
		}
		break;
		
		case AbductState.FALLING:
		{
			UpdateMovingObject();
			
			CheckIfMissed( false );
		}
		break;
		};
	}

	public void SetTarget( GameObject target ) {
		m_Target = target;
	}
	
	public void SetAbductState( AbductState state )
	{
		if( m_AbductState != state )
		{
			m_AbductState = state;
			
			if( state == AbductState.HANGING_OUT )
			{
				// Entering HANGING_OUT stops vertical motion and uses the fall speed as the
				// acceleration, which Move later turns into FALLING.
				velocity.y = 0;
				acceleration.y = m_fFallVel;
				transform.localScale = Vector3.one;
			}
		}
	}
	
	public AbductState GetAbductState()
	{
		return m_AbductState;
	}
	
	public void SetAbductSpeed( float speed )
	{
		if( m_AbductState == AbductState.ABDUCTING )
		{
			// Abs keeps the rise speed non-negative whatever sign the caller passes; outside
			// ABDUCTING the call is ignored.
			velocity.y = Mathf.Abs( speed );
		}
	}
	
}
