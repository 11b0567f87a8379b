/*
 * A score label that swells, fades in and out, and destroys itself after m_AnimationTime seconds.
 * Each frame it can drift by m_MoveY and applies the scale computed on the previous frame.
 */
using UnityEngine;

public class PointText : MonoBehaviour
{
	public float m_MoveY;
	static float m_AnimationTime = 0.75f;
	
	float m_fScale = 0.125f;
	float m_fMaxScale = 0.15f;
    float m_TimePassed;
	Vector3 m_vScale;
	Vector3 m_vMove;
	SpriteText m_SpriteText;
	Color m_SpriteColor;
		
	void Start()
	{
		m_TimePassed = 0;
		
		m_vScale = Vector3.one;
		m_vMove = Vector3.zero;
		
		m_SpriteText = gameObject.GetComponent<SpriteText>();
		m_SpriteColor = m_SpriteText.Color;
		m_SpriteColor.a = 0; 
		m_SpriteText.SetColor(m_SpriteColor);
	}

    void Update()
	{
		m_TimePassed += Time.deltaTime;

		//Move text, is 0 normally
		if (m_MoveY != 0)
		{
			m_vMove = gameObject.transform.position;
			m_vMove.y += m_MoveY;
			gameObject.transform.position = m_vMove;
		}
        
		gameObject.transform.localScale = m_vScale;

		//Use cos for text effect
		float scale = m_fMaxScale * (1.0f - Mathf.Cos(Mathf.PI * m_TimePassed/(m_AnimationTime * 2)));	
		m_vScale.x = 1 + scale;
		m_vScale.y = 1 + scale;
		
        // Alpha rises from 0 to 1 at half the animation time and falls back to 0 at the end.
        m_SpriteColor.a = Mathf.Sin(Mathf.PI * m_TimePassed/m_AnimationTime);
		m_SpriteText.SetColor(m_SpriteColor);
		
		if (m_TimePassed > m_AnimationTime)
        {
			Destroy(gameObject); // make it go away
		}
	}
	
	//Causing it to go downwards
	public void Invert()
	{
		m_MoveY *= -1;
	}
	
	public void SetScale(int score)
	{
		m_fMaxScale = (m_fMaxScale) + (score * m_fScale);
		// m_AnimationTime is static, so this sets the duration for every label, including later
		// ones. A score of 2 gives 0.5 + 0.25/2 = 0.625 seconds.
		m_AnimationTime = 0.5f + (score * m_fScale)/2.0f;	
	}
}
