/*
 * Moves a meteor across the screen horizontally, spinning as it goes, and kills it once it has
 * fully passed the far edge. Start places it just off a random side at a random height and mirrors
 * speed and spin for the right side. A meteor left in SPAWN waits for Launch unless LaunchFromAlly
 * was called first, in which case it jumps to the ally's position at a reduced scale and grows to
 * full size while moving. All updates stop while the game is paused or the meteor is frozen.
 */
using UnityEngine;

public class Meteor : MovingObject
{
    public float m_VelocityXMin = 0.5f;
    public float m_VelocityXVariance = 0.5f;
    public float m_RotateSpeed = -0.25f;
    public float m_StartScale = 0.25f;
    public float m_ScaleSpeedInverse = 1.0f;

    private bool m_bFromAlly = false;
    private Vector3 m_AllyPos;

    // Use this for initialization
    void Start()
    {
        m_ObjectType = AdriftGame.ObjectType.METEOR;

        float x = m_stScreenBounds.min.x - m_pSprite.width / 2;
        float y = Random.Range(-6.0f, 6.0f);

        float r = Random.value;
        velocity.x = m_pGame.CalcSpeed(m_VelocityXMin, m_VelocityXVariance);
        // Half of the meteors start past the right edge; negating speed and spin makes them travel
        // left and turn the other way.
        if (r < 0.5f) // On Right Side of Screen
        {
            x = m_stScreenBounds.max.x + m_pSprite.width / 2;
            velocity.x *= -1.0f;
            m_RotateSpeed *= -1.0f;
        }

        transform.position = new Vector3( x, y, transform.position.z );
        
        SetInitialPosition();

        // The absolute value keeps the ally start scale positive, since growth in Move only runs
        // upward toward 1.
        m_StartScale = Mathf.Abs(m_StartScale);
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
                if (!m_bIsFrozen)
                {
                    UpdateMeteor();
                }
                break;
        }
    }

    public void LaunchFromAlly(Vector3 allyPos)
    {
        m_bFromAlly = true;
        m_AllyPos = allyPos;
    }

    public void Launch()
    {
        SetState( AdriftGame.ObjectState.ALIVE );
    }

    void UpdateMeteor()
    {
        switch (m_ObjectState)
        {
            case AdriftGame.ObjectState.SPAWN:
                // Only ally-launched meteors leave SPAWN on their own; the others do not move here
                // until Launch is called.
                if (m_bFromAlly)
                {
                    transform.localScale = new Vector3(m_StartScale, m_StartScale, m_StartScale);
                    transform.position = new Vector3(m_AllyPos.x, m_AllyPos.y, transform.position.z);
                    SetInitialPosition();

                    Launch();
                }
                break;
            case AdriftGame.ObjectState.ALIVE:
                Move();
                break;
            case AdriftGame.ObjectState.TOUCHED:
            case AdriftGame.ObjectState.TARGETED:
                Move();
                break;
            case AdriftGame.ObjectState.DYING:
                SetState(AdriftGame.ObjectState.DEAD);
                SpawnDyingParticles();
                break;
            case AdriftGame.ObjectState.DEAD:
                Destroy(gameObject);
                break;
        }
    }

    void Move()
    {
        if (m_bIsFrozen) return;

        transform.RotateAroundLocal(Vector3.forward, m_RotateSpeed * Time.deltaTime);

        UpdateMovingObject();
        
        if (m_bFromAlly)
        {
            // Growth is tied to horizontal speed: with speed 1 and inverse 1, scale goes from 0.25
            // to 1 in 0.75 s, and any overshoot snaps back to 1 on the next frame.
            float fScaleChange = Mathf.Abs(velocity.x) * m_ScaleSpeedInverse * Time.deltaTime;
            if (transform.localScale.x < 1.0f)
            {
                transform.localScale += new Vector3(fScaleChange, fScaleChange, fScaleChange);
            }
            else if (transform.localScale.x > 1.0f)
            {
                transform.localScale = Vector3.one;
            }
        }

        if (velocity.x > 0.0f)
        {
            if (transform.position.x - m_pSprite.width / 2 > m_stScreenBounds.max.x)
            {
                SetState(AdriftGame.ObjectState.DEAD);
            }
        }
        else
        {
            if (transform.position.x + m_pSprite.width / 2 < m_stScreenBounds.min.x)
            {
                SetState(AdriftGame.ObjectState.DEAD);
            }
        }
    }
}
