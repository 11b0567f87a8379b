/*
 * Drives a pig with the same spawn, flight and miss rules as the space cow. Update runs its state
 * machine only while the game is neither paused nor starting. Unlike the cow, it leaves DYING
 * within one frame, spawning particles without waiting for an animation.
 */
using UnityEngine;

public class SpacePig : MovingObject
{	
	public float m_VelocityXMin = 4.0f;
	public float m_VelocityXVariance = 2.0f;
	public float m_VelocityYMin = 2.0f;
	public float m_VelocityYVariance = 1.0f;
	
	public float m_SpawnPadding = 1.0f;
		
	private int PigSpriteAnimIdle;	
	private int PigSpriteAnimTarget = 1;
			
	private bool m_bMoveLeft = false;
	
	void Start()
	{
		m_ObjectType = AdriftGame.ObjectType.SPACE_PIG;
	
		float startX = 0.0f;
		
		if (Random.value < 0.5f)
		{
			m_bMoveLeft = false;
			
			float min = m_stScreenBounds.min.x - m_pSprite.width / 2.0f - m_SpawnPadding;
			
			float max = -3.0f;
			startX = Random.Range(min, max);
			// t is 1 at the farthest left spawn and 0 at -3, giving x speeds from 6 down to 4 with
			// the defaults.
			float t = (max - startX) / (max - min);
			velocity.x = m_VelocityXMin + (m_VelocityXVariance * t);
		}		
		else
		{
			m_bMoveLeft = true;
			
			float min = 3.0f;
			float max = m_stScreenBounds.max.x + m_pSprite.width / 2.0f + m_SpawnPadding;
			startX = Random.Range(min, max);
			float t = (startX - min) / (max - min);
			// Right-side spawns mirror this with negative speeds from -4 to -6.
			velocity.x = -m_VelocityXMin + (-m_VelocityXVariance * t);
		}
		
		
		
		float startY = m_stScreenBounds.min.y - m_pSprite.height / 2.0f;
		velocity.y = m_pGame.CalcSpeed(m_VelocityYMin, m_VelocityYVariance);
		
		// The downward pull is four times the game gravity, so the pig arcs back down after its
		// initial rise.
		acceleration.y = -m_pGame.m_Gravity * 4.0f;
		
		transform.position = new Vector3(startX, startY, transform.position.z);		
		
		SetInitialPosition();
	}
	
	void Update()
	{
		AdriftGame.GameState eState = m_pGame.GetGameState();
		switch (eState)
		{
		case AdriftGame.GameState.GAME_TIPS_PAUSE:
		case AdriftGame.GameState.GAME_PAUSED:
			break;
		
		case AdriftGame.GameState.GAME_STARTING:
			break;
		
		default:
			UpdatePig();
			break;
		}
	}
	
	private void UpdatePig()
	{
		switch (m_ObjectState)
		{
		case AdriftGame.ObjectState.SPAWN: 
						
			SetState(AdriftGame.ObjectState.ALIVE);
			break;
			
		case AdriftGame.ObjectState.ALIVE:
			
			if (m_pSprite.CurAnimIndex != PigSpriteAnimIdle)
				m_pSprite.PlayAnim(PigSpriteAnimIdle);
			
			Move();			
			break;
			
		case AdriftGame.ObjectState.TOUCHED:
		case AdriftGame.ObjectState.TARGETED:
			
			if (m_pSprite.CurAnimIndex != PigSpriteAnimTarget)
				m_pSprite.PlayAnim(PigSpriteAnimTarget);
			
			Move();
			break;
		
		// DEAD is set before the particles spawn, and the next frame destroys the object.
		case AdriftGame.ObjectState.DYING:

			SetState(AdriftGame.ObjectState.DEAD);
			SpawnDyingParticles();
			break;
		
		case AdriftGame.ObjectState.DEAD:
			Destroy(gameObject);
			break;			
		}
	}
	
	private void Move()
	{
		if (m_bIsFrozen)
			return;
		
		UpdateMovingObject();
		
		bool bMiss = false;
		
		if (m_bMoveLeft)
		{
			if (transform.position.x + m_pSprite.width / 2.0f < m_stScreenBounds.min.x ||
				transform.position.y - m_pSprite.height / 2.0f > m_stScreenBounds.max.y)
			{
				bMiss = true;				
			}
		}
		else
		{
			// Counts as a miss once the pig is entirely past the right edge or above the top of
			// the screen.
			if (transform.position.x - m_pSprite.width / 2.0f > m_stScreenBounds.max.x ||
				transform.position.y - m_pSprite.height / 2.0f > m_stScreenBounds.max.y)
			{
				bMiss = true;				
			}
		}
	
		if (bMiss)
		{
			SetState(AdriftGame.ObjectState.DEAD);
			m_pGame.HitOrMiss(this, 0);
		}
	}
}
