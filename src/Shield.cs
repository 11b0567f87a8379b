/*
 * Shows a shield that fades in, lasts m_ShieldDuration seconds, then fades out and hides itself,
 * or that stays on in persistent mode. SetShieldState starts or stops the timed shield and is
 * ignored while persistent; SetPersistantState toggles persistent mode. Update advances the timer
 * and a 0.1-second alpha fade, and when a fade-out ends it calls SetShieldState(false) to
 * deactivate the object.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
	
	private float m_fShieldTime = 0;
	private bool m_bShieldActive;
	private bool m_bPersistant;

	public float m_ShieldDuration = 3.0f;
	private AdriftGame m_pGame;

	// for animation
	private bool m_bIsAnimating = false;
	private float m_fAnimTime = 0.0f;
	private float m_fAnimDuration = 0.1f;

	void Start () {
		gameObject.SetActiveRecursively(false);
		m_pGame = Camera.main.GetComponent<AdriftGame>();
	}
	
	// Update is called once per frame
	void Update () {
	
		AdriftGame.GameState eState = m_pGame.GetGameState();
		if( eState == AdriftGame.GameState.GAME_PAUSED || eState == AdriftGame.GameState.GAME_TIPS_PAUSE )
			return;

		if( m_bShieldActive )
		{
			m_fShieldTime += Time.deltaTime;
		
			if( m_fShieldTime > m_ShieldDuration ) {
				// Expiry clears the animating flag and the fade clock, so the lines below start
				// the fade-out.
				m_bIsAnimating = false;
				m_bShieldActive = false;
				m_fAnimTime = 0.0f;
			} 
		} 
		
		if( m_bIsAnimating ) {
			m_fAnimTime += Time.deltaTime;
			
			if( m_fAnimTime < m_fAnimDuration ) {
				Color color = renderer.material.color;
				// Alpha follows elapsed time over 0.1 seconds, so 0.05 seconds in gives 0.5.
				color.a = Mathf.Min(m_fAnimTime / m_fAnimDuration, 1.0f);
				renderer.material.color = color;
			}
		} else {
			m_fAnimTime += Time.deltaTime;
			
			if( m_fAnimTime < m_fAnimDuration ) {
				Color color = renderer.material.color;
				color.a = 1.0f- Mathf.Min(m_fAnimTime / m_fAnimDuration, 1.0f);
				renderer.material.color = color;
			} else {
				// This hides the object after a fade-out. When persistent mode has just been
				// turned off, the flag is already false, so the call goes through.
				SetShieldState(false);
			}
		}
	}
	
	public bool GetShieldState()
	{			
		return (m_bShieldActive || m_bPersistant);
	}
	
	public void SetShieldState( bool shieldOn )
	{
		if(m_bPersistant) {
			return;
		}
		m_bShieldActive = shieldOn;
		m_fShieldTime = 0;
		gameObject.SetActiveRecursively(shieldOn);
		m_bIsAnimating = shieldOn;	
		m_fAnimTime = 0.0f;

		ShieldSound(shieldOn);
	}

	public void SetPersistantState( bool shieldOn )
	{
		if(m_bPersistant == shieldOn) {
			return;
		}
		gameObject.SetActiveRecursively(true);
		m_bPersistant = shieldOn;
		ShieldSound(shieldOn);
		// Persistent mode doesn't use the timer, so the timed flag is cleared and the shield never
		// expires until it is turned off.
		m_bShieldActive = false;
		m_bIsAnimating = shieldOn;
		m_fAnimTime = 0.0f;
		m_fShieldTime = 0.0f;
	}

	private void ShieldSound(bool shieldOn) {
		if(shieldOn) {
			m_pGame.m_SoundManager.PlaySound(SoundManager.SoundTypes.SHIELD_EARTH);
		} else {
			m_pGame.m_SoundManager.StopSound(SoundManager.SoundTypes.SHIELD_EARTH);
		}
	}
}
