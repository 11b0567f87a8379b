/*
 * On its first Update, shifts this object once relative to m_OffsetFrom. Each nonzero offset adds
 * the reference position plus the offset to that coordinate. A positive x offset also adds the
 * reference's width, and a negative y offset subtracts its height.
 */
using UnityEngine;

public class OffsetFrom : MonoBehaviour
{
	public GameObject m_OffsetFrom;
	public float m_OffsetX;
	public float m_OffsetY;

	bool m_bAllSet;
	
	void Awake()
	{
		m_bAllSet = false;
	}
	
	void Update () 
	{
		if (!m_bAllSet)
		{
			if (m_OffsetFrom != null)
			{		
				float offsetX = 0.0f;
				float offsetY = 0.0f;

				if (m_OffsetX != 0.0 )
				{
					offsetX = m_OffsetFrom.transform.position.x + m_OffsetX;
					
					if (m_OffsetX > 0.0 )
					{
						offsetX += m_OffsetFrom.renderer.bounds.size.x;
					}
				}
				
				if (m_OffsetY != 0.0 )
				{
					offsetY = m_OffsetFrom.transform.position.y + m_OffsetY;
				
					if (m_OffsetY < 0.0)
					{
						offsetY -= m_OffsetFrom.renderer.bounds.size.y;
					}
				}				
				
				transform.position = new Vector3(transform.position.x + offsetX, transform.position.y + offsetY, transform.position.z); 
			}
			
			m_bAllSet = true;
		}
	}
}
