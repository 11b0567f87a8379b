/*
 * Animates an ejected alien that spins and grows while flying from its spawn x toward a random x
 * on screen, splats when it reaches full size, stretches briefly, then slides under plain gravity
 * while its child sprites fade. Start randomizes the grow rate, launch speed, splat direction and
 * end point. Update runs UpdateAlien each frame unless the game is paused or showing tips, and
 * UpdateAlien calls Move while the object is alive, touched or targeted. Move advances physics
 * through the MovingObject base, then steps the EjectState machine from EJECTING to IMPACT to
 * SLIDING.
 */
using UnityEngine;

public class AlienEject : MovingObject
{
	public enum EjectState
	{
		EJECTING,
		IMPACT,
		SLIDING,
	}

	public float m_RotateSpeed = 4.0f;

	public float m_StartScale = 0.1f;

	public float m_TargetScale = 1.0f;

	public float m_ScaleSpeed = 0.5f;

	public float m_MinImpactScale = 0.4f;

	/// <summary>
	/// Upper limit of the random extra splat growth; Start multiplies it by Random.value, so the
	/// extra lies between zero and this value.
	/// </summary>
	public float m_ImapactScaleVar = 0.4f;

	public float m_ImpactTime = 0.06f;

	public float m_GravityMultiplier = 20;

	public float m_VelocityYMin = 4.0f;

	public float m_VelocityYVar = 2.0f;

	/// <summary>
	/// Random x across the screen width that the ejection path eases toward in Move.
	/// </summary>
	private float m_EndX;

	private float m_ImpactX;

	private float m_ImpactCountDown;

	/// <summary>
	/// Set once any child sprite has faded to zero alpha; from then on SLIDING also fades the
	/// sprite at index 0.
	/// </summary>
	private bool m_bFadeAlien;

	private AlienEject.EjectState m_EjectState;

	private float m_fStartX;

	private PackedSprite m_PackedSprite;

	private Vector3 m_vScaleUp = Vector3.zero;

	private void Start()
	{
		m_ObjectType = AdriftGame.ObjectType.ALIEN;

		m_fStartX = transform.position.x;

		SetInitialPosition();

		SetEjectState( EjectState.EJECTING );

		// Set scale
		m_StartScale = Mathf.Abs( m_StartScale );
 		transform.localScale = new Vector3( m_StartScale, m_StartScale, 1 );

 		// Rotate alien
 		transform.RotateAroundLocal( Vector3.forward, Random.value*360f );

 		// Set up landing points
 		m_ImpactX = 0.3f;
 		// Even odds of 0.3 or 0.7, so the impact stretches along x or along y.
 		if ( Random.value > 0.5f )
 		{
 			m_ImpactX = 0.7f;
 		}
 		// Adds up to 0.05, so the x share of the splat stretch ends up in 0.3–0.35 or 0.7–0.75,
 		// with the rest going to y.
 		m_ImpactX += Random.value*0.05f;

 		// Randomize impact
 		m_ImapactScaleVar = m_ImapactScaleVar*Random.value;

 		m_ImpactCountDown = m_ImpactTime;

 		m_PackedSprite = GetComponent<PackedSprite>();

 		// Set up end landing point
 		m_EndX = m_stScreenBounds.min.x + Random.value*m_stScreenBounds.size.x;

 		// Pick a velocity
 		velocity.y = m_VelocityYMin + Random.value*m_VelocityYVar;

 		m_bFadeAlien = false;

 		// Scales the grow rate by 0.9 to 1.1; because the x path is tied to scale, this also
 		// changes how fast the alien reaches m_EndX.
 		float fRelativeSpeed = 0.9f + Random.value*0.2f;
 		m_ScaleSpeed *= fRelativeSpeed;

 		m_pGame.m_SoundManager.PlaySoundDelay( SoundManager.SoundTypes.ALIEN_SCREAM, (ulong)(Random.value*2000) );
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
				UpdateAlien();

				break;
			}
		}
	}

	private void SetEjectState( AlienEject.EjectState state )
	{
		m_EjectState = state;
	}

	private void UpdateAlien()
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
				Move ();
				break;
			}
			case AdriftGame.ObjectState.DYING:
			{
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

	private void Move()
	{
		UpdateMovingObject ();

		CheckIfOffscreen();

		switch( m_EjectState )
		{
			case EjectState.EJECTING:
			{
				transform.RotateAroundLocal( Vector3.forward, m_RotateSpeed*Time.deltaTime );

				float dS = m_ScaleSpeed*Time.deltaTime;

				// Scale up
				if ( transform.localScale.x < m_TargetScale )
				{
					m_vScaleUp.x = dS;
					m_vScaleUp.y = dS;
					transform.localScale += m_vScaleUp;
			
					// While growing, vertical motion uses the game's gravity times
					// m_GravityMultiplier, so the alien arcs during ejection.
					acceleration.y = m_pGame.m_Gravity*m_GravityMultiplier;
				}
				// Impact
				else if ( transform.localScale.x > m_TargetScale )
				{
					// Snaps to exactly m_TargetScale before the splat, so the IMPACT stretch
					// always starts from the same size.
					m_vScaleUp.x = m_TargetScale;
					m_vScaleUp.y = m_TargetScale;

					transform.localScale = m_vScaleUp;

					SetEjectState( EjectState.IMPACT );

					m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.ALIEN_SPLAT);
					m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.ALIEN_SQUISH);

					acceleration.y = 0f;
					velocity.y = 0f;

					// Index 0 is skipped; each remaining sprite is shown and scaled by a random
					// factor from 0.5 to 1.5.
					PackedSprite[] pCompsSprites = GetComponentsInChildren<PackedSprite>();
					for ( int i = 1; i < pCompsSprites.Length; ++i )
					{
						pCompsSprites[i].Hide( false );
						pCompsSprites[i].transform.localScale *= 0.5f + Random.value;
					}
				}

				// Maps scale to path progress, and Mathf.SmoothStep clamps t to 0..1. With the
				// defaults 0.1 and 1.0, scale 0.55 gives t ≈ 0.61, and scale 1.0 gives 1.11,
				// clamped to 1, which holds x at m_EndX.
				float t = transform.localScale.x / (m_TargetScale-m_StartScale);

				position.x = Mathf.SmoothStep(m_fStartX, m_EndX, t);

				break;
			}
			case EjectState.IMPACT:
			{
				if ( m_ImpactCountDown > 0f )
				{
					// The per-second rate makes the countdown add about m_MinImpactScale +
					// m_ImapactScaleVar in total, split by m_ImpactX: with 0.4 total and m_ImpactX
					// 0.7, x grows about 0.28 and y about 0.12.
					float dS = (m_ImapactScaleVar+m_MinImpactScale)/m_ImpactTime * Time.deltaTime;

					m_ImpactCountDown -= Time.deltaTime;

					float dX = m_ImpactX*dS;
					float dY = (1f-m_ImpactX)*dS;				

					m_vScaleUp.x = dX;
					m_vScaleUp.y = dY;
					transform.localScale += m_vScaleUp;

					Color pC = Color.white;
					// Alpha falls linearly from 0.86 to about 0.66 as the countdown runs out.
					pC.a = 0.86f - 0.2f*((m_ImpactTime-m_ImpactCountDown)/m_ImpactTime);
					m_PackedSprite.SetColor( pC );
				}
				else
				{
					audio.Play( 22000 );

					// After the stretch, vertical motion goes back to the game's plain gravity for
					// sliding.
					acceleration.y = m_pGame.m_Gravity;

					SetEjectState( EjectState.SLIDING );
				}

				break;
			}
			case EjectState.SLIDING:
			{
				PackedSprite[] pCompsSprites = GetComponentsInChildren<PackedSprite>();

				int iStart = 1;

				// Fades by 0.25 alpha per second, so a fully opaque sprite takes four seconds.
				float dA = 0.25f*Time.deltaTime;

				if ( m_bFadeAlien )
				{
					iStart = 0;
				}
				
				for ( int i = iStart; i < pCompsSprites.Length; ++i )
				{
					Color pC = pCompsSprites[i].Color;
					if ( pC.a > 0 )
					{
						pC.a -= dA;
					}
					// Clamps at zero, and once any sprite is empty, later frames include index 0
					// as well.
					if ( pC.a <= 0 )
					{
						m_bFadeAlien = true;
						pC.a = 0f;
					}
					pCompsSprites[i].SetColor( pC );
				}

				break;
			}
		}
	}
}
