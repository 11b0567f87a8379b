/*
 * Moves a cow that enters from just below the screen on a random side, crosses sideways, and falls
 * back under a strong downward acceleration. Update runs its state machine from spawn through
 * alive, targeted and dying to dead, except while the game is paused or starting. Leaving past the
 * far edge or the top reports a miss to the game with a value of 0.
 */
using UnityEngine;

public class SpaceCow : MovingObject
{	
	public float m_VelocityXMin = 4.0f;
	public float m_VelocityXVariance = 2.0f;
	public float m_VelocityYMin = 2.0f;
	public float m_VelocityYVariance = 1.0f;
	
	public float m_SpawnPadding = 1.0f;
	
	private int CowSpriteAnimIdle;
	private int CowSpriteAnimTarget = 1;
	private int CowSpriteAnimSave = 2;
	
	private bool m_bMoveLeft = false;
	
	void Start()
	{
		m_ObjectType = AdriftGame.ObjectType.SPACE_COW;
		
		float startX = 0.0f;
		
		if (Random.value < 0.5f)
		{
			m_bMoveLeft = false;
			
			// Spawn x lies between a padded half-sprite beyond the left edge and -3.
			float min = m_stScreenBounds.min.x - m_pSprite.width / 2.0f - m_SpawnPadding;
			
			float max = -3.0f;
			startX = Random.Range(min, max);
			// t is 1 at the farthest spawn point and 0 at -3, so with the defaults a cow at min
			// moves at 6 and one at -3 moves at 4.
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
			// Mirrors the left case with negative speeds: -4 at x = 3, down to -6 at the far right
			// spawn point.
			velocity.x = -m_VelocityXMin + (-m_VelocityXVariance * t);
		}
		
		
		
		// Starts half a sprite below the bottom edge, so it rises into view.
		float startY = m_stScreenBounds.min.y - m_pSprite.height / 2.0f;
		velocity.y = m_pGame.CalcSpeed(m_VelocityYMin, m_VelocityYVariance);
		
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
			UpdateCow();
			break;
		}
	}
	
	private void UpdateCow()
	{
		switch (m_ObjectState)
		{
		case AdriftGame.ObjectState.SPAWN: 
						
			SetState(AdriftGame.ObjectState.ALIVE);
			break;
			
		case AdriftGame.ObjectState.ALIVE:
			
			if (m_pSprite.CurAnimIndex != CowSpriteAnimIdle)
				m_pSprite.PlayAnim(CowSpriteAnimIdle);
			
			Move();			
			break;
			
		case AdriftGame.ObjectState.TOUCHED:
		case AdriftGame.ObjectState.TARGETED:
			
			if (m_pSprite.CurAnimIndex != CowSpriteAnimTarget)
				m_pSprite.PlayAnim(CowSpriteAnimTarget);
			
			Move();
			break;
		
		case AdriftGame.ObjectState.DYING:
			
			// The first DYING frame starts the save animation and the particles; later frames only
			// wait for the animation to end, so the particles spawn once.
			if (m_pSprite.CurAnimIndex == CowSpriteAnimSave)
			{
				if (!m_pSprite.IsAnimating())
					SetState(AdriftGame.ObjectState.DEAD);
			}
			else
			{
				m_pSprite.PlayAnim(CowSpriteAnimSave);
				
				SpawnDyingParticles();
			}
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
			// A miss means the sprite is wholly past the edge it is heading toward, or its lower
			// edge is above the top of the screen.
			if (transform.position.x + m_pSprite.width / 2.0f < m_stScreenBounds.min.x ||
				transform.position.y - m_pSprite.height / 2.0f > m_stScreenBounds.max.y)
			{
				bMiss = true;				
			}
		}
		else
		{
			if (transform.position.x - m_pSprite.width / 2.0f > m_stScreenBounds.max.x ||
				transform.position.y - m_pSprite.height / 2.0f > m_stScreenBounds.max.y)
			{
				bMiss = true;				
			}
		}
	
		// State is set to DEAD before reporting, so the next frame destroys the object whatever
		// HitOrMiss does.
		if (bMiss)
		{
			SetState(AdriftGame.ObjectState.DEAD);
			m_pGame.HitOrMiss(this, 0);
		}
	}
}
