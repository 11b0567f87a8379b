/*
 * Controls an ally that spawns above the top edge at a random x, drifts down and sideways, and
 * grows and tilts the farther it falls from where it started. Update runs UpdateAlly unless the
 * game is paused or showing tips; UpdateAlly advances the shared object state, calls Move, and
 * kills the ally once it drops fully below the screen.
 */
using UnityEngine;

public class Ally : MovingObject
{
	public float m_VelocityYMin = 0.0f;
	public float m_VelocityYVariance = 0.0f;
	public float m_VelocityXMin = 0.0f;
	public float m_VelocityXVariance = 0.0f;

	int AllySpriteAnimTarget = 1;
	int AllySpriteAnimIdle;

	float m_Facing;

	private Vector3 m_StartPos;

	Vector3 m_vScale = Vector3.zero;

	private bool m_bTargeted;

	private void Start()
	{
		m_ObjectType = AdriftGame.ObjectType.ALLY;

		float xpos = Random.Range(
			m_stScreenBounds.min.x + renderer.bounds.size.x/2,
			m_stScreenBounds.max.x - renderer.bounds.size.x/2);
		// Spawns one full renderer height above the top edge.
		float ypos = m_stScreenBounds.max.y + renderer.bounds.size.y;

		transform.position = new Vector3(xpos, ypos, transform.position.z);

		SetInitialPosition();

		m_StartPos = transform.position;

		velocity.y = m_pGame.CalcSpeed(m_VelocityYMin, m_VelocityYVariance);
		velocity.x = m_pGame.CalcVariance(m_VelocityXMin, m_VelocityXVariance);

		// Turns x speed into a yaw: an x speed at the minimum gives -185 degrees, and one at
		// minimum plus variance gives -215.
		m_Facing = -1f*(185f + 30f*(velocity.x-m_VelocityXMin)/m_VelocityXVariance);

		// Allies spawned right of x = 0 head left, so velocity and facing are mirrored.
		if ( xpos > 0 )
		{
			velocity.x *= -1;
			m_Facing *= -1;
		}

	   	acceleration.y = 0.015f;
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
				UpdateAlly();

				break;
			}
		}
	}

	private void UpdateAlly()
	{
		switch ( m_ObjectState )
		{
			case AdriftGame.ObjectState.SPAWN:
			{
				SetState(AdriftGame.ObjectState.ALIVE);
				break;
			}
			case AdriftGame.ObjectState.ALIVE:
			{
				Move ();

				break;
			}
			case AdriftGame.ObjectState.TOUCHED:
			case AdriftGame.ObjectState.TARGETED:
			{
				if ( !m_bTargeted )
				{
					m_bTargeted = true;

					// On the first touch or target, swaps the first two materials once; the
					// renderer needs at least two.
					Material[] pMaterials = renderer.materials;
					Material[] pM2 = new Material[2];
					pM2[0] = pMaterials[1];
					pM2[1] = pMaterials[0];
					renderer.materials = pM2;
				}
				Move ();
				break;
			}
			case AdriftGame.ObjectState.DYING:
			{
				m_pGame.m_SoundManager.PlaySound( SoundManager.SoundTypes.EXPLODE );
				SetState(AdriftGame.ObjectState.DEAD);
				SpawnDyingParticles();
				break;
			}
			case AdriftGame.ObjectState.DEAD:
			{
				Destroy (gameObject);

				break;
			}
		}

		// Kill self if below screen
		if ( transform.position.y + renderer.bounds.size.y < m_stScreenBounds.min.y )
		{
			SetState(AdriftGame.ObjectState.DEAD);
		}
	}

	private void Move()
	{
		UpdateMovingObject( );

	   	float diff = (m_StartPos - transform.position).y;
	   	// Both terms grow with distance fallen, measured against twice max.y: with max.y 10 and 20
	   	// units fallen, arc is 40, so the pitch is 25 - 40 = -15 and the scale is 0.35.
	   	float arc = 40f*diff/(m_stScreenBounds.max.y*2);
	   	float scl = 0.25f + 0.1f*diff/(m_stScreenBounds.max.y*2);

		m_vScale.x = scl;
		m_vScale.y = scl;
		m_vScale.z = scl;

		transform.localScale = m_vScale;

		transform.localRotation = Quaternion.Euler(25f-arc,m_Facing,0);
	}
	
	public override Bounds GetBounds()
	{
		// Refreshes the cached bounds from the game's on-screen bounds on every call.
		m_OnscreenBounds = m_pGame.GetOnScreenBounds(gameObject);
		return m_OnscreenBounds;
	}
}
