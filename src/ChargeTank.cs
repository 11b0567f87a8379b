/*
 * Holds one tank's full or empty state and shows it by playing the sprite animation whose index
 * equals the enum value.
 */
using UnityEngine;

public class ChargeTank : MonoBehaviour
{
	public enum TankState
	{
		EMPTY = 0,
		FULL = 1,
	}

	private TankState m_nTankState;

	private PackedSprite m_pSprite;

	private void Start()
	{
		m_pSprite = GetComponent<PackedSprite>();
	}

	private void Update()
	{
		
	}

	/// <summary>
	/// Start must fetch the PackedSprite before this is called.
	/// </summary>
	public void SetTankState( TankState state )
	{
		m_nTankState = state;
		switch ( state )
		{
			case TankState.EMPTY:
			{
				m_pSprite.PlayAnim( (int)TankState.EMPTY );
				break;
			}
			case TankState.FULL:
			{
				m_pSprite.PlayAnim( (int)TankState.FULL );
				break;
			}
		}
	}
}
