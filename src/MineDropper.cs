/*
 * A falling enemy that splits into child mines when destroyed. Start places it and sets its
 * vertical speed, and Update runs a state machine on each unpaused frame. Entering DYING launches
 * m_nNumChildren copies of m_Mine at its position and marks it DEAD, so the next frame destroys
 * it. A raised shield skips DYING, so no children appear.
 */
using UnityEngine;

public class MineDropper : MovingObject
{
	public GameObject m_Mine;
	public int m_SpawnChildrenMin = 2;
	public int m_SpawnChildrenVariance = 4;
	private int m_nNumChildren;

	public float m_VelocityYMin;
	public float m_VelocityYVariance;
	
	private int DropperSpriteAnimIdle = 0;
	private int DropperSpriteAnimTarget = 1;
	
	void Start () {
		m_ObjectType = AdriftGame.ObjectType.MINE_DROPPER;
		
		 m_nNumChildren = Mathf.RoundToInt( m_pGame.CalcSpeed(m_SpawnChildrenMin, m_SpawnChildrenVariance) );
		
		if(m_nPattern == 0)
		{
			// Pattern 0 picks a random x that keeps the whole sprite inside the screen width, and
			// a y up to one sprite height above the top edge.
			float x = m_stScreenBounds.min.x + m_pSprite.width/2f + Random.value * (m_stScreenBounds.size.x - m_pSprite.width);
			float y = m_stScreenBounds.max.y + Random.value * GetComponent<PackedSprite>().height;
			transform.position = new Vector3(x, y, transform.position.z);
	
			
	        velocity.y = m_pGame.CalcMineSpeed(m_VelocityYMin, m_VelocityYVariance);
		}
		else
		{
			if(m_pGame.IsCurrentWaveScripted() == true)
			{				
	        	velocity.y = m_VelocityYMin + m_VelocityYVariance;
			}
			else
			{
				velocity.y = m_pGame.CalcFixedSpeed(m_VelocityYMin, m_VelocityYVariance);
			}
		}
		
        // This must follow the placement above, because Move integrates from this stored position;
        // without it movement would start from the zero vector.
        SetInitialPosition();
	}
	
	void Update () 
	{
		switch(m_pGame.GetGameState())
		{
		case AdriftGame.GameState.GAME_TIPS_PAUSE:
		case AdriftGame.GameState.GAME_PAUSED:
			break;
	
		default:
			UpdateMineDropper();
			break;
		}
	}	
	
	void UpdateMineDropper()
	{
		switch(m_ObjectState)
		{
		case AdriftGame.ObjectState.SPAWN:
			SetState(AdriftGame.ObjectState.ALIVE);
			break;
			
        case AdriftGame.ObjectState.ALIVE:
			// Passes the current animation's position so the new animation picks up from the same
			// point instead of restarting.
			if( m_pSprite.CurAnimIndex != DropperSpriteAnimIdle ) m_pSprite.PlayAnim( DropperSpriteAnimIdle, m_pSprite.GetCurAnim().GetCurPosition() );
            Move();
            break;
        case AdriftGame.ObjectState.TOUCHED:
        case AdriftGame.ObjectState.TARGETED:
			if( m_pSprite.CurAnimIndex != DropperSpriteAnimTarget ) m_pSprite.PlayAnim( DropperSpriteAnimTarget, m_pSprite.GetCurAnim().GetCurPosition() );
		 	Move();
            break;
        case AdriftGame.ObjectState.DYING:
			m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.MINE_SPLIT);
			// Setting DEAD first means the children launch only once, and the next frame reaches
			// DEAD and destroys this object.
			SetState(AdriftGame.ObjectState.DEAD);
			for(int i=0; i<m_nNumChildren; i++)
			{
				LaunchChild();		
			}
            break;
        case AdriftGame.ObjectState.DEAD:
            Destroy (gameObject);
            break;
		}
	}
	
	void LaunchChild()
	{		
		GameObject obj = m_pGame.AddObjectToScene(m_Mine, transform.position);	
		MovingObject mine = obj.GetComponent<MovingObject>();		
		mine.Freeze(m_bIsFrozen);
	}
	
	void Move()
	{ 
		if(m_bIsFrozen == true)
		{
			return;
		}
		
		UpdateMovingObject();
  		CheckIfMissed(true);		
		CheckShield();
	} 	

	public void DestroyNoChildren()
	{
		SetState(AdriftGame.ObjectState.DEAD);
		SpawnDyingParticles();
		m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.EXPLODE_MINE);
	}
}
