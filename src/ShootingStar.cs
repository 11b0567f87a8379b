/*
 * Flies a shooting star leftward from beyond the right edge at a random height, then lets its
 * trail fade before disabling it. Start sets the state to ALIVE directly, and Update moves the
 * star on each unpaused frame and calls CheckIfOffscreen.
 */
using UnityEngine;

public class ShootingStar : MovingObject {

	private float m_fDeadTime;
		
	public float m_MoveSpeed = 1.0f;

	void Start () {
		float x = m_stScreenBounds.max.x + renderer.bounds.size.x;
		float y = Random.Range(-2.0f, 12.0f);
		transform.position = new Vector3(x, y, transform.position.z);
	
		float angle = Random.Range(-5.0f, -2.0f);

		velocity.x = -m_MoveSpeed;
		float tx = m_stScreenBounds.max.x-m_stScreenBounds.min.x;
		tx /= m_MoveSpeed;
		// Across one screen width the star drops by the chosen angle: a width of 20 at speed 1
		// takes 20 seconds, and an angle of -4 gives -0.2 per second.
		velocity.y = angle / tx;

		SetInitialPosition();
		m_ObjectState = AdriftGame.ObjectState.ALIVE;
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
			UpdateShootingStar();
			break;
		}
		};
	
	}
	
	void UpdateShootingStar() {
		switch( m_ObjectState ) {
		
		case AdriftGame.ObjectState.SPAWN:
			break;
		
		case AdriftGame.ObjectState.ALIVE:
			Move();
			// Leaving the screen skips DYING, so the trail's time counts from here.
			m_fDeadTime = Time.time;
			CheckIfOffscreen();
			break;

		case AdriftGame.ObjectState.DYING:	
			m_fDeadTime = Time.time;
			SetState( AdriftGame.ObjectState.DEAD );
			break;
		
		case AdriftGame.ObjectState.DEAD:
			TrailRenderer tr = gameObject.GetComponent<TrailRenderer>();
			// The object stays active until the TrailRenderer's trail time has passed since
			// m_fDeadTime, so the trail can fade; the object must have that component.
			if(m_fDeadTime + tr.time < Time.time) {
				gameObject.active = false;
			}
			break;
		};
	}
	
	void Move() {
		UpdateMovingObject();
	}
}
