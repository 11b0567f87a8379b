/*
 * A homing laser that steers each frame toward the object given by SetTarget, and skips updates
 * while the game is paused or showing tips. When its next vertical step would pass the target's
 * height, it snaps onto the target, hits it and starts dying. It is destroyed once its trail has
 * had time to fade.
 */
using static AdriftGame;
using UnityEngine;

public class Laser : MovingObject 
{
	public float m_MoveSpeed 	= 100.0f;

	GameObject  		m_Target;
	Vector3	 			m_TargetVector;
	
	/// <summary>
	/// Time the laser entered DEAD, so the trail can finish before the object is destroyed.
	/// </summary>
	float				m_fDeadTime;
	
	// Use this for initialization
	void Start () 
	{
		m_ObjectType = ObjectType.LASER;
		
		SetInitialPosition();
	}
		
	// Update is called once per frame
	void Update () 
	{
		switch( m_pGame.GetGameState() )
		{
		case GameState.GAME_TIPS_PAUSE:
		case GameState.GAME_PAUSED:
			break;
		default:
			UpdateLaser();
			break;
		}
	}
	
	void UpdateLaser()
	{
		switch (m_ObjectState)
		{
		case ObjectState.SPAWN :
			break;
			
		case ObjectState.ALIVE:
		case ObjectState.TOUCHED :
		case ObjectState.TARGETED :
			if( m_Target != null )
			{
				m_TargetVector = (m_Target.transform.position - transform.position);
				float fAngle = FindAngle( m_TargetVector );

				
				
				float fpYNew = transform.position.y + (m_MoveSpeed * Mathf.Sin(fAngle) * Time.deltaTime);
				
				// The hit test checks y only: going from y 0 toward a target at y 5, with speed
				// 100, sine 1 and deltaTime 0.06, the new y is 6, which passes 5 and counts as a
				// hit.
				if(( transform.position.y < m_Target.transform.position.y && fpYNew > m_Target.transform.position.y )||
					( transform.position.y > m_Target.transform.position.y && fpYNew < m_Target.transform.position.y ))
				{
					Vector3 vfPos = m_Target.transform.position;
					// Keeps the laser's own depth when it snaps onto the target.
					vfPos.z = transform.position.z;
					transform.position = vfPos;
					
					
					MovingObject objHit = m_Target.GetComponent<MovingObject>();
                    
					if( !m_pGame.SpecialLevel(objHit) )
						objHit.Hit();
					
					SetState( ObjectState.DYING );
				}
				else
				{
					Move();
				}
			}
			else
			{
				SetState( ObjectState.DYING );
			}
			
			CheckIfOffscreen();
			break;
			
		case ObjectState.DYING :
			m_fDeadTime = Time.time;
			SetState( ObjectState.DEAD );
			break;
			
		case ObjectState.DEAD :
			TrailRenderer trailRenderer = gameObject.GetComponent<TrailRenderer>();
			if( m_fDeadTime + trailRenderer.time < Time.time )
			{
				Destroy( gameObject );
			}
			break;
		}
		
	}
	
	public void SetTarget( GameObject target )
	{
		m_Target = target;
		// This reads the target's position, so target must not be null.
		m_TargetVector = (m_Target.transform.position - transform.position);
	}
	
	void Move()
	{
		float fAngle = FindAngle( m_TargetVector );
		
		velocity.y	= (m_MoveSpeed * Mathf.Sin(fAngle));
		velocity.x	= (m_MoveSpeed * Mathf.Cos(fAngle));
		
		UpdateMovingObject();
	}
}
