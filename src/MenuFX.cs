/*
 * Animates a title glow sprite every frame: three angles advance at different rates and drive a
 * pulsing scale, a fading alpha and a slow vertical bob around its start position.
 */
using UnityEngine;

public class MenuFX : MonoBehaviour
{
	public GameObject m_TitleGlow;
	
	private PackedSprite m_PackedSprite;
	
	private float m_Angle;
	private float m_ColorAngle;
	private float m_PosAngle;
	
	private Vector3 m_Scale;
	private Vector3 m_Pos;
	
	/// <summary>
	/// In radians per second; the scale repeats about every 2.7 s, the alpha every 10.7 s and the
	/// bob every 17.8 s.
	/// </summary>
	private float m_AngleVel = 2.3561945f; // 135 degrees / second
	
	// Use this for initialization
	void Start()
	{
		m_PackedSprite = m_TitleGlow.GetComponent<PackedSprite>();
		
		m_Scale = m_TitleGlow.transform.localScale;
		
		m_Pos = m_TitleGlow.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update()
	{
		m_Angle += m_AngleVel * Time.deltaTime;
		m_ColorAngle += m_AngleVel * Time.deltaTime * 0.25f;
		m_PosAngle += m_AngleVel * Time.deltaTime * 0.15f;
		
		m_Scale.x = 1.0f + 0.1f * Mathf.Cos(m_Angle);
		m_Scale.y = 1.0f + 0.15f * Mathf.Sin(m_Angle);
		m_TitleGlow.transform.localScale = m_Scale;
		
		Color color = m_PackedSprite.Color;
		color.a = 0.5f + 0.2f * Mathf.Sin(m_ColorAngle);
		m_PackedSprite.SetColor(color);
		
		m_Pos.y = 0.1f * Mathf.Cos(m_PosAngle);
		m_TitleGlow.transform.localPosition = m_Pos;
	}
}
