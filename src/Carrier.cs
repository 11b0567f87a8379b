/*
 * Drives a carrier that flies to a drop point, launches copies of m_Mech, then moves on. In NORMAL
 * formation, Start picks a random spawn above the screen and a drop point, and Move steers along a
 * curve by turning a heading until it points straight down, then brakes until the descent stops.
 * In GROUP formation, SetFormationPosition places the carrier in a slot and StartDropping releases
 * it. It then drops repeatedly with shrinking delays until StartRising sends it off the top.
 * Update calls UpdateCarrier unless the game is paused; UpdateCarrier handles animation and death
 * and calls Move, which steps the CarrierState machine.
 */
using UnityEngine;

public class Carrier : MovingObject
{
	public GameObject m_Mech;
	public float m_MoveTime = 0;
	public int m_SpawnChildrenMin = 2;
	public int m_SpawnChildrenVariance = 4;
	public float m_MoveSpeedMin = 0.1f;
	public float m_MoveSpeedVariance = 0.3f;
	public Formation m_Formation = Formation.NORMAL;

	public float m_DropDelay = 3f;
	public float m_DropOdds = 1f;
	public enum CarrierState
	{
		MOVE_DROP,
		STOP,
		DROP_START,
		DROP_STOP,
		MOVE_ACCEL,
		MOVE_FALL,

		GROUP_DROP,
		GROUP_HOLD,
		GROUP_STOP,
		GROUP_RISE_START,
		GROUP_RISE_ACCEL,
		GROUP_RISE,	
	}
	private CarrierState m_CarrierState;

	/// <summary>
	/// Per-slot stagger: the wait after stopping is the formation number times this value, so slot
	/// 0 goes first. Each GROUP drop lowers it by 0.1, down to 0.1.
	/// </summary>
	public float m_GroupDropDelay = 0.75f;
	private float m_fGroupDropDelayDecrease = -0.1f;
	private float m_fDropIntervalDecrease = -0.1f;
	private float m_fGroupMinDelay = 0.1f;
	private int m_nNumChildren;
	private float m_fMoveSpeed;

	private bool m_bHasDropped;
	private Vector3 m_DropPoint;
	private Vector3 m_StartPoint;
	private Vector3 m_MoveVector;
	private float m_fStopTime;
	
	public float m_MoveDelay = 10f;

	private float m_Degrees;
	private float m_EndAngle;
	private float m_Angle;
	private float m_fDecelPoint;
	private float m_fDecelLength;
	private float m_fDecelAmount;

	int CarrierSpriteAnimTarget = 1;
	int CarrierSpriteAnimIdle;

	int myFormationNumber;
	
	private int m_nDrops;

	private Vector3 m_OffAngles = Vector3.zero;

	private void Start()
	{
		m_ObjectType = AdriftGame.ObjectType.CARRIER;

		m_bHasDropped = false;

		// m_nPattern 0 uses the formation setup; any other value drops straight down from a point
		// shifted 1.55 to the left.
		if ( m_nPattern == 0 )
		{
			if ( m_Formation == Formation.GROUP )
			{
				m_fMoveSpeed = m_MoveSpeedMin + m_MoveSpeedVariance;

				m_nNumChildren = m_SpawnChildrenMin;

				velocity.y = -m_fMoveSpeed;

				// myFormationNumber is whatever SetFormationPosition stored, or 0 if it was never
				// set.
				m_fStopTime = Time.time + myFormationNumber*m_GroupDropDelay;

				m_CarrierState = CarrierState.GROUP_STOP;
			}
			else
			{
				m_CarrierState = CarrierState.MOVE_DROP;

				float xpos = Random.Range(
					m_stScreenBounds.min.x + m_pSprite.width/2,
					m_stScreenBounds.max.x - m_pSprite.width/2);
				float ypos = m_stScreenBounds.max.y + m_pSprite.height + (1.5f*Random.value*m_pSprite.height);

				transform.position = new Vector3(xpos, ypos, transform.position.z);		

				m_fMoveSpeed = m_pGame.CalcSpeed(m_MoveSpeedMin, m_MoveSpeedVariance);

				m_nNumChildren = Mathf.RoundToInt(m_pGame.CalcSpeed(m_SpawnChildrenMin, m_SpawnChildrenVariance) );

				float xdrop = Random.Range(
					m_stScreenBounds.min.x + m_pSprite.width/2 + 2,
					m_stScreenBounds.max.x - m_pSprite.width/2 - 2);
				float ydrop = Random.Range(
					m_stScreenBounds.center.y,
					m_stScreenBounds.center.y+7f);

				m_StartPoint = transform.position;

				SetInitialPosition();

				m_DropPoint = new Vector3(xdrop, ydrop, transform.position.z);
				m_MoveVector = m_DropPoint-m_StartPoint;

				float magnitude = m_MoveVector.magnitude;
				// Heading in degrees, where -90 is straight down: a drop point directly below
				// gives asin 0 and a starting heading of -70, and a drop point to the left takes
				// another 40 off.
				float rads = Mathf.Asin(m_MoveVector.x/magnitude);

				float degrees = rads*(180/Mathf.PI);

				m_Angle = degrees - 90f + 20f;
				m_EndAngle = -90f;

				if ( m_DropPoint.x < m_StartPoint.x )
				{
					m_Angle -= 40f;
				}

				// Turn rate per second, sized so the heading reaches m_EndAngle in about the time
				// needed to cover the straight distance at m_fMoveSpeed; from -70 over 10 units at
				// speed 2, it turns -4 degrees per second.
				m_Degrees = (m_EndAngle-m_Angle)*m_fMoveSpeed/magnitude;
			}
		}
		else
		{
			// Move in place
			m_CarrierState = CarrierState.MOVE_DROP;

			m_fMoveSpeed = m_pGame.CalcSpeed(m_MoveSpeedMin, m_MoveSpeedVariance);

			m_nNumChildren = Mathf.RoundToInt(m_pGame.CalcSpeed(m_SpawnChildrenMin, m_SpawnChildrenVariance) );

			// The drop point lies 9 units straight below, so the starting heading is -70 and the
			// turn rate is -20 times speed divided by 9.
			Vector3 vShifted = transform.position;
			vShifted.x -= 1.55f;
			transform.position = vShifted;
			
			float xdrop = transform.position.x;
			float ydrop = transform.position.y-9f;

			m_DropPoint = new Vector3(xdrop, ydrop, transform.position.z);

			m_StartPoint = transform.position;

			SetInitialPosition();

			m_MoveVector = m_DropPoint-m_StartPoint;

			float magnitude = m_MoveVector.magnitude;
			float rads = Mathf.Asin(m_MoveVector.x/magnitude);

			float degrees = rads*(180/Mathf.PI);

			m_Angle = degrees - 90f + 20f;
			m_EndAngle = -90f;

			if ( m_DropPoint.x < m_StartPoint.x )
			{
				m_Angle -= 40f;
			}

			m_Degrees = (m_EndAngle-m_Angle)*m_fMoveSpeed/magnitude;
		}
	}

	/// <summary>
	/// Places the carrier above the screen in slot pos. Slots 0 and 1 sit at minus and plus a third
	/// of max.x; slots 2 to 4 sit one sprite height higher, at 0 and plus and minus two thirds. Any
	/// other pos keeps slot 1's x. The lower row stops two heights below the top and the higher row
	/// one height below. Returns how far the sprite's top edge sits above the screen, for example
	/// height + 2 for slot 0.
	/// </summary>
	public float SetFormationPosition( int pos )
	{
		float yDrop = m_stScreenBounds.max.y + m_pSprite.height/2 + 2;
		float xDrop = m_stScreenBounds.max.x/3;
		float yPos = yDrop;

		float ydrop1 = m_stScreenBounds.max.y - (2*m_pSprite.height);

		switch ( pos )
		{
			case 0:
			{
				xDrop *= -1;
				break;
			}
			case 1:
			{
				break;
			}
			case 3:
			{
				xDrop *= 2;
				yPos += m_pSprite.height;
				ydrop1 = m_stScreenBounds.max.y - (m_pSprite.height);
				break;
			}
			case 2:
			{
				xDrop = 0;
				yPos += m_pSprite.height;
				ydrop1 = m_stScreenBounds.max.y - (m_pSprite.height);
				break;
			}
			case 4:
			{
				xDrop *= -2;			
				yPos += m_pSprite.height;
				ydrop1 = m_stScreenBounds.max.y - (m_pSprite.height);
				break;
			}
		}

		this.myFormationNumber = pos;

		transform.position = new Vector3(xDrop, yPos, transform.position.z);

		m_StartPoint = transform.position;

		SetInitialPosition();

		m_DropPoint = new Vector3(xDrop, ydrop1, transform.position.z);

		return yPos+m_pSprite.height/2-m_stScreenBounds.max.y;
	}
	
	private void Update()
	{
		switch ( m_pGame.GetGameState() )
		{
			case AdriftGame.GameState.GAME_PAUSED:
			case AdriftGame.GameState.GAME_TIPS_PAUSE:
			{
				break;
			}
			default:
			{
				UpdateCarrier();

				break;
			}
		}
}

	private void UpdateCarrier()
	{
		switch( m_ObjectState )
		{
			case AdriftGame.ObjectState.SPAWN:
			{
				// GROUP carriers idle in SPAWN until StartDropping sets them ALIVE.
				if ( m_Formation == Formation.NORMAL )
				{
					SetState(AdriftGame.ObjectState.ALIVE);
				}
				else
				{
					if ( m_pSprite.CurAnimIndex != CarrierSpriteAnimIdle )
					{
						m_pSprite.PlayAnim(CarrierSpriteAnimIdle,m_pSprite.GetCurAnim().GetCurPosition());
					}
				}
				break;
			}
			case AdriftGame.ObjectState.ALIVE:
			{
				if ( m_pSprite.CurAnimIndex != CarrierSpriteAnimIdle )
				{
					m_pSprite.PlayAnim(CarrierSpriteAnimIdle,m_pSprite.GetCurAnim().GetCurPosition());
				}

				Move ();

				break;
			}
			case AdriftGame.ObjectState.TOUCHED:
			case AdriftGame.ObjectState.TARGETED:
			{
				if ( m_pSprite.CurAnimIndex != CarrierSpriteAnimTarget )
				{
					m_pSprite.PlayAnim(CarrierSpriteAnimTarget,m_pSprite.GetCurAnim().GetCurPosition());
				}

				Move ();
				break;
			}
			case AdriftGame.ObjectState.DYING:
			{
				m_pGame.m_SoundManager.PlaySound( SoundManager.SoundTypes.EXPLODE_BIG );

				SpawnDyingParticles();
				SetState(AdriftGame.ObjectState.DEAD);

				break;
			}
			case AdriftGame.ObjectState.DEAD:
			{
				Destroy (gameObject);
				break;
			}
		}
	}

	public void StartMoving()
	{
		m_CarrierState = CarrierState.MOVE_DROP;
	}

	public void StartDropping()
	{
		// Staggers the wait by slot so members of a group drop one after another.
		m_fStopTime = Time.time + myFormationNumber*m_GroupDropDelay;
		SetState(AdriftGame.ObjectState.ALIVE);
	}

	public void StartRising()
	{
		// Carriers already heading down after a drop (DROP_STOP, MOVE_ACCEL, MOVE_FALL) keep
		// falling; every other state switches to rising.
		KillOffTop();
		switch( m_CarrierState )
		{
			case CarrierState.DROP_STOP:
			case CarrierState.MOVE_ACCEL:
			case CarrierState.MOVE_FALL:	
			{
				break;
			}		
			default:
			{
				m_CarrierState = CarrierState.GROUP_RISE_START;
				break;
			}
		}
	}

	public void StopDropMove()
	{
		m_CarrierState = CarrierState.DROP_STOP;
	}

	private bool WillDrop()
	{
		// Allows one drop per carrier; with m_DropOdds 1, the roll always succeeds before the
		// first drop.
		if ( !m_bHasDropped && Random.value <= m_DropOdds )
		{
			return true;
		}
		return false;
	}

	private void Move()
	{
		// A frozen carrier neither moves nor changes CarrierState.
		if ( m_bIsFrozen )
		{
			return;
		}

		CheckIfMissed(true);
		CheckShield();

		switch( m_CarrierState )
		{
			case CarrierState.MOVE_DROP:
			{
				if ( m_Formation == Formation.NORMAL )
				{
					velocity.y = m_fMoveSpeed*Mathf.Sin(m_Angle * Mathf.Deg2Rad);
					velocity.x = m_fMoveSpeed*Mathf.Cos(m_Angle * Mathf.Deg2Rad);

					// Sprite rotation follows the heading, wrapped into 0..360: a heading of -70
					// gives 20, and -90 gives 0.
					float eulZ = m_Angle - 270f;
					while ( eulZ > 360f ) eulZ -= 360f;
					while ( eulZ < 0f ) eulZ += 360f;
				
					m_OffAngles.z = eulZ;
					transform.localEulerAngles = m_OffAngles;

					m_Angle += m_Degrees*Time.deltaTime;

					// Clamps at the end angle whichever way the turn runs. From then on, the
					// equality branch raises upward acceleration by half the speed every frame, so
					// braking keeps getting stronger.
					if ( m_Degrees > 0f && m_Angle > m_EndAngle )
					{
						m_Degrees = 0f;
						m_Angle = m_EndAngle;
						m_fDecelPoint = transform.position.y;
					}
					else if ( m_Degrees < 0f && m_Angle < m_EndAngle )
					{
						m_Degrees = 0f;
						m_Angle = m_EndAngle;
						m_fDecelPoint = transform.position.y;
					}
					else if ( m_Angle == m_EndAngle )
					{
						acceleration.y += m_fMoveSpeed*0.5f;
					}
				}
				else
				{
					// GROUP carriers brake the same way once they are below their slot's drop
					// point.
					if ( transform.position.y < m_DropPoint.y )
					{
						acceleration.y += m_fMoveSpeed*0.5f;
					}
				}

				UpdateMovingObject();

				// Stops as soon as the descent ends and starts the slot-staggered wait.
				if ( velocity.y >= 0 )
				{
					velocity = Vector3.zero;
					acceleration = Vector3.zero;

					m_CarrierState = CarrierState.STOP;
					m_fStopTime = Time.time + myFormationNumber*m_GroupDropDelay;
				}

				break;
			}
			case CarrierState.GROUP_STOP:
			{
				if ( Time.time > m_fStopTime )
				{
					if ( m_Formation == Formation.GROUP )
					{
						m_CarrierState = CarrierState.GROUP_DROP;
					}
					else if ( WillDrop() )
					{
						m_bHasDropped = true;
						m_CarrierState = CarrierState.DROP_START;
					}
					else
					{
						m_CarrierState = CarrierState.MOVE_ACCEL;
					}
				}
				break;
			}
			case CarrierState.STOP:
			{
				// Waits m_DropDelay past the staggered stop time. GROUP carriers then always drop;
				// NORMAL carriers roll WillDrop and fly on if the roll fails.
				if ( Time.time > m_fStopTime+m_DropDelay )
				{
					if ( m_Formation == Formation.GROUP )
					{
						if ( m_CarrierState == CarrierState.GROUP_STOP )
						{
							m_CarrierState = CarrierState.GROUP_DROP;
						}
						else
						{
							m_CarrierState = CarrierState.DROP_START;
						}
					}
					else if ( WillDrop() )
					{
						m_bHasDropped = true;
						m_CarrierState = CarrierState.DROP_START;
					}
					else
					{
						m_CarrierState = CarrierState.MOVE_ACCEL;
					}
				}
				break;
			}
			case CarrierState.DROP_START:
			case CarrierState.GROUP_DROP:
			{
				this.m_pGame.m_SoundManager.PlaySound( SoundManager.SoundTypes.AIRLOCK_LAUNCH );
				for ( int i = 0; i < m_nNumChildren; ++i )
				{
					LaunchChild();
				}
				
				m_nDrops += 1;

				if ( m_Formation == Formation.GROUP )
				{
					// Both waits shrink by 0.1 per drop but never go below 0.1.
					m_GroupDropDelay += m_fGroupDropDelayDecrease;
					m_GroupDropDelay = Mathf.Max(m_GroupDropDelay, m_fGroupMinDelay);

					m_DropDelay += m_fDropIntervalDecrease;

					m_DropDelay = Mathf.Max(m_DropDelay, m_fGroupMinDelay);

					// The child count grows with drops and has no cap: with min 2 and variance 4,
					// drop 5 gives 2 + 2 = 4 and drop 10 gives 6.
					m_nNumChildren = m_SpawnChildrenMin + (int)((float)m_nDrops/10*m_SpawnChildrenVariance);
					if ( m_CarrierState == CarrierState.GROUP_DROP )
					{
						m_CarrierState = CarrierState.STOP;
						m_fStopTime = Time.time + myFormationNumber*m_GroupDropDelay;
					}
					else
					{
						m_fStopTime = Time.time + myFormationNumber*m_GroupDropDelay;
						m_CarrierState = CarrierState.STOP;
					}
				}
				else
				{
					m_CarrierState = CarrierState.DROP_STOP;
				}

				break;
			}
			case CarrierState.GROUP_HOLD:
			{
				break;
			}
			case CarrierState.DROP_STOP:
			{
				m_CarrierState = CarrierState.MOVE_ACCEL;

			    // Accelerates downward at half the move speed until MOVE_ACCEL clamps the fall at
			    // -m_fMoveSpeed.
			    acceleration.y = -m_fMoveSpeed*0.5f;
				break;
			}
			case CarrierState.MOVE_ACCEL:
			{
				UpdateMovingObject();
				{
					if ( velocity.y < -m_fMoveSpeed )
					{
						velocity.y = -m_fMoveSpeed;
						acceleration = Vector3.zero;

						m_CarrierState = CarrierState.MOVE_FALL;
					}
				}

				break;
			}
			case CarrierState.MOVE_FALL:
			{
				UpdateMovingObject();

				break;
			}
			case CarrierState.GROUP_RISE_START:
			{
				m_CarrierState = CarrierState.GROUP_RISE_ACCEL;

				// Rises the same way, clamps at +m_fMoveSpeed, and is killed once it leaves the
				// top.
				acceleration.y = m_fMoveSpeed*0.5f;

				KillOffTop();

				break;
			}
			case CarrierState.GROUP_RISE_ACCEL:
			{
				UpdateMovingObject();
				KillOffTop();

				if ( velocity.y > m_fMoveSpeed )
				{
					velocity.y = m_fMoveSpeed;
					acceleration = Vector3.zero;

					m_CarrierState = CarrierState.GROUP_RISE;
				}
				break;
			}
			case CarrierState.GROUP_RISE:
			{
				UpdateMovingObject();
				KillOffTop();
				break;
			}
		}
	}

	/// <summary>
	/// Kills the carrier only once the sprite's bottom edge passes the top of the screen; it is
	/// checked every frame while rising.
	/// </summary>
	private void KillOffTop()
	{
		// Kill self if above screen
		if ( transform.position.y - m_pSprite.height/2 > m_stScreenBounds.max.y )
		{
			SetState(AdriftGame.ObjectState.DEAD);
		}
	}

	private void LaunchChild( )
	{
		// Each child appears at the carrier's position and inherits its frozen flag; m_Mech must
		// carry a MovingObject component.
		GameObject pObj = m_pGame.AddObjectToScene( m_Mech, transform.position );
		MovingObject pMove = pObj.GetComponent<MovingObject>();
		pMove.Freeze( m_bIsFrozen );
	}

	public enum Formation
	{
		NORMAL,
		GROUP,
	}
}
