/*
 * Drives a mech enemy that first glides out from its spawn point, slowing to a stop over a
 * computed launch period, then falls under game gravity while held inside the screen's sides.
 * Start derives the launch speed, angle and deceleration. Update runs the state machine unless the
 * game is paused, and Move does the shared motion, miss and shield checks on each active frame.
 * Touched or targeted mechs switch sprite animation, and dying ones play a sound and spawn
 * particles before being destroyed a frame later.
 */
using UnityEngine;

public class Mech : MovingObject
{
    public float m_LaunchVelocity = 1.0f;
    public float m_LaunchDistance = 1.5f;
    public float m_LaunchVariance = 1.5f;
    private float m_fLaunchPeriod = 0.0f;
    private float m_fLaunchTime = 0.0f;

    private Vector3 m_Velocities;
    private float m_fVelX;
    private float m_fVelY;
    private float m_fDeccelX;
    private float m_fDeccelY;

    private Vector3 m_StartPosition;

	/// <summary>
	/// These are the animation indexes passed to PlayAnim; the idle start frame is counted from the
	/// anim named "idle", so index 0 must be that anim for the frame to be in range.
	/// </summary>
	private int MechSpriteAnimIdle = 0;
	private int MechSpriteAnimTarget = 1;

	// Expanded Touch Area
	private Vector3 m_ExpandTouchSize;

    // Use this for initialization
    void Start()
    {
        m_ObjectType = AdriftGame.ObjectType.MECH;

        // Move the mech forward a bit
        Vector3 pos = transform.position;
        pos.z += 0.1f;
        transform.position = pos;

        m_StartPosition = transform.position;

        // Figure out how long before I reach the end of my launch
        float fFinalLaunchDist = m_pGame.CalcVariance(m_LaunchDistance, m_LaunchVariance);

        // Make sure that the final launch position is on screen
        if (m_StartPosition.x - fFinalLaunchDist < m_stScreenBounds.min.x)
            fFinalLaunchDist = m_StartPosition.x - (m_stScreenBounds.min.x + renderer.bounds.size.x);
        else if (m_StartPosition.x + fFinalLaunchDist > m_stScreenBounds.max.x)
            fFinalLaunchDist = m_stScreenBounds.max.x - renderer.bounds.size.x - m_StartPosition.x;

        // Calculate the Launch Period from distance and velocity

        m_fLaunchPeriod = Mathf.Abs(fFinalLaunchDist / m_LaunchVelocity);
        m_fLaunchTime = Time.time;

        // Set the Deceleration
        float fAngle = Random.Range(20.0f, 160.0f);
        // The angle is in degrees from 20 to 160, so vertical velocity is always upward.
        velocity.x = m_LaunchVelocity * Mathf.Cos(fAngle * Mathf.Deg2Rad);
        velocity.y = m_LaunchVelocity * Mathf.Sin(fAngle * Mathf.Deg2Rad);

        // A constant acceleration against the velocity, divided by the period, brings the velocity
        // to zero just as the period ends; for example, speed 1 at 90 degrees with a 1.5 s period
        // gives acceleration.y of about -0.67.
        acceleration.x = -velocity.x / m_fLaunchPeriod;
        acceleration.y = -velocity.y / m_fLaunchPeriod;
        
		SetInitialPosition();

		// Expanded Touch Area (x2)
		m_ExpandTouchSize = new Vector3(20.0f, 10.0f, 0.0f);
	}

    // Update is called once per frame
    void Update()
    {
        switch (m_pGame.GetGameState())
        {
            case AdriftGame.GameState.GAME_TIPS_PAUSE:
            case AdriftGame.GameState.GAME_PAUSED:
                break;
            default:
                UpdateMech();
                break;
        }
    }

    void UpdateMech()
    {
        switch (m_ObjectState)
        {
            case AdriftGame.ObjectState.SPAWN:
                if (m_fLaunchTime + m_fLaunchPeriod < Time.time)
                {
                    // The launch is over, so the deceleration is dropped and only gravity pulls
                    // the mech from here on.
                    acceleration = Vector3.zero;
                    acceleration.y = m_pGame.m_Gravity;

                    SetState(AdriftGame.ObjectState.ALIVE);

					// Idle starts at a random frame so mechs do not animate in step; for example,
					// 8 frames and Random.value 0.6 give (7 * 0.6) truncated, which is frame 4.
					int nStartFrame = (int)((m_pSprite.GetAnim("idle").GetFrameCount() - 1) * Random.value);
					m_pSprite.PlayAnim(MechSpriteAnimIdle, nStartFrame);
                }

                Move();

                break;
            case AdriftGame.ObjectState.ALIVE:
				// Switching animations keeps the current frame position, so idle and target anims
				// swap without restarting.
				if(m_pSprite.CurAnimIndex != MechSpriteAnimIdle)
					m_pSprite.PlayAnim(MechSpriteAnimIdle, m_pSprite.GetCurAnim().GetCurPosition());

                Move();

                break;
            case AdriftGame.ObjectState.TOUCHED:
            case AdriftGame.ObjectState.TARGETED:
				if(m_pSprite.CurAnimIndex != MechSpriteAnimTarget)
					m_pSprite.PlayAnim(MechSpriteAnimTarget, m_pSprite.GetCurAnim().GetCurPosition());

                Move();

                break;
            case AdriftGame.ObjectState.DYING:
                m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.EXPLODE_MECH);
                SpawnDyingParticles();

                // Moving straight to DEAD makes the sound and particles fire only once, and the
                // next frame destroys the object.
                SetState(AdriftGame.ObjectState.DEAD);
                break;
            case AdriftGame.ObjectState.DEAD:
                Destroy(gameObject);
                break;
        }
    }

    void Move()
    {
        if (m_bIsFrozen) return;

        UpdateMovingObject();

        // Update on-screen bounds to account for moving z
        m_stScreenBounds = m_pGame.GetScreenBounds(transform.position.z);
        CheckIfMissed(true);

        CheckShield();

        // Clamp x position to screen
        if (transform.position.x - m_pSprite.width / 2 < m_stScreenBounds.min.x)
        {
            // The edge clamp zeroes horizontal velocity and acceleration so the mech stops at the
            // side instead of being pushed past it again.
            position.x = m_stScreenBounds.min.x + m_pSprite.width / 2;
            velocity.x = 0.0f;
            acceleration.x = 0.0f;
        }
        else if (transform.position.x + m_pSprite.width / 2 > m_stScreenBounds.max.x)
        {
            position.x = m_stScreenBounds.max.x - m_pSprite.width / 2;
            velocity.x = 0.0f;
            acceleration.x = 0.0f;
        }
    }
}
