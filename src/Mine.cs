/*
 * Controls a mine that bursts out of its spawn point, stops once it is m_LaunchDistance away, then
 * accelerates toward m_Target. LaunchFinished fixes the target point and blast size at the moment
 * homing starts. Move then steers the acceleration at that point each frame and speeds up the
 * sprite animation as the mine nears it. GetBlastRect gives the area its explosion covers. Updates
 * stop while the game is paused.
 */
using UnityEngine;

public class Mine : MovingObject
{
    public float m_LaunchVelocity = 5.0f;
    public float m_LaunchDistance = 1.5f;

    public GameObject m_Target;
    private Bounds m_stBlastRect;
    private Vector3 m_ExpandBlastSize;
    private Vector3 m_TargetPosSameZ;

    public float m_AccelMin = 0.5f;
    public float m_AccelVariance = 0.5f;
    private float m_Accel;

    public float m_FPSStart = 10.0f;
    public float m_FPSVariance = 30.0f;

	private int MineSpriteAnimIdle = 0;
	private int MineSpriteAnimTarget = 1;

    private Vector3 m_StartPosition;

    // Use this for initialization
    void Start()
    {
        m_ObjectType = AdriftGame.ObjectType.MINE;

        float angle = Random.Range(0, 360.0f);
        int q = Mathf.FloorToInt(angle / 90.0f);
        float r = angle - q * 90;

        velocity.x = m_LaunchVelocity * Mathf.Cos(r);
        velocity.y = m_LaunchVelocity * Mathf.Sin(r);

        // Set Deceleration
        acceleration.x = -velocity.x / 30.0f;
        acceleration.y = -velocity.y / 30.0f;

        // Set acceleration towards target later
        m_Accel = m_pGame.CalcSpeed(m_AccelMin, m_AccelVariance);

        m_StartPosition = transform.position;

        SetInitialPosition();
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
                UpdateMine();
                break;
        }
    }

    void UpdateMine()
    {
        switch (m_ObjectState)
        {
            case AdriftGame.ObjectState.SPAWN:
                UpdateMovingObject();

                Vector3 vec = m_StartPosition - transform.position;
                // The launch ends once the straight distance from spawn exceeds m_LaunchDistance;
                // motion is zeroed so homing starts from rest.
                if (vec.magnitude > m_LaunchDistance)
                {
                    velocity = Vector3.zero;
                    acceleration = Vector3.zero;

                    LaunchFinished();

                    SetState(AdriftGame.ObjectState.ALIVE);
                }

                break;
            case AdriftGame.ObjectState.ALIVE:
				if(m_pSprite.CurAnimIndex != MineSpriteAnimIdle)
					m_pSprite.PlayAnim(MineSpriteAnimIdle, m_pSprite.GetCurAnim().GetCurPosition());

                Move();

                break;
            case AdriftGame.ObjectState.TOUCHED:
            case AdriftGame.ObjectState.TARGETED:
				if(m_pSprite.CurAnimIndex != MineSpriteAnimTarget)
					m_pSprite.PlayAnim(MineSpriteAnimTarget, m_pSprite.GetCurAnim().GetCurPosition());

                Move();

                break;
            case AdriftGame.ObjectState.DYING:
                m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.EXPLODE_MINE);
                SetState(AdriftGame.ObjectState.DEAD);
                SpawnDyingParticles();
                break;
            case AdriftGame.ObjectState.DEAD:
                Destroy(gameObject);
                break;
        }
    }

    void LaunchFinished()
    {
        // Set acceleration towards target
        m_StartPosition = transform.position;
        // The target point is read only here and flattened to the mine's depth, so later target
        // movement is not followed; m_Target must be assigned by this point.
        m_TargetPosSameZ = new Vector3(m_Target.transform.position.x, m_Target.transform.position.y, transform.position.z);

        m_stBlastRect = m_pGame.GetSpriteOnScreenBounds(gameObject);
        // Expand adds this amount to the size, so the blast rect is three times the sprite's
        // on-screen width and height (1 by 0.5 gives 3 by 1.5); before the launch finishes this
        // stays zero and GetBlastRect returns unexpanded bounds.
        m_ExpandBlastSize = new Vector3(2.0f * m_stBlastRect.size.x, 2.0f * m_stBlastRect.size.y, 0.0f);
    }

    void Move()
    {
        if (m_bIsFrozen) return;

        Vector3 vec = m_TargetPosSameZ - transform.position;
        float angle = FindAngle(vec);
        // Sin and Cos take radians, so FindAngle's result is used as one, and the mine accelerates
        // at m_Accel toward the target.
        acceleration.y = m_Accel * Mathf.Sin(angle);
        acceleration.x = m_Accel * Mathf.Cos(angle);

        UpdateMovingObject();

        Vector3 startDir = m_TargetPosSameZ - m_StartPosition;
        float fDistanceRatio = Mathf.Abs(vec.magnitude / startDir.magnitude);
        // The ratio is 1 at homing start and 0 at the target; with the defaults, the frame rate
        // rises from 10 at the start to 25 halfway and 40 on arrival.
        float fFrameRate = m_FPSStart + m_FPSVariance * Mathf.Abs(fDistanceRatio - 1.0f);
        m_pSprite.SetFramerate(fFrameRate);
    }

    public Bounds GetBlastRect()
    {
        m_stBlastRect = m_pGame.GetSpriteOnScreenBounds(gameObject);
        m_stBlastRect.Expand(m_ExpandBlastSize);

        return m_stBlastRect;
    }
}
