/*
 * Shows a charge level by setting the first N of five charge tanks full and the rest empty.
 */
using UnityEngine;

public class ChargeMeter : MonoBehaviour
{
	public GameObject m_ChargeTank1;
	public GameObject m_ChargeTank2;
	public GameObject m_ChargeTank3;
	public GameObject m_ChargeTank4;
	public GameObject m_ChargeTank5;
	private GameObject[] m_pChargeTanks;

	private void Start()
	{
		// Start must run before SetChargeLevel, which reads this array and needs a ChargeTank on
		// each tank.
		m_pChargeTanks = new GameObject[5];

		m_pChargeTanks[0] = m_ChargeTank1;
		m_pChargeTanks[1] = m_ChargeTank2;
		m_pChargeTanks[2] = m_ChargeTank3;
		m_pChargeTanks[3] = m_ChargeTank4;
		m_pChargeTanks[4] = m_ChargeTank5;
	}

	private void Update()
	{

	}

	public void SetChargeLevel( int level )
	{
		// Levels outside 1 to 5 are ignored, so level 0 leaves the tanks as they were.
		if ( level <= 0 || level > m_pChargeTanks.Length )
		{
			return;
		}

		for ( int i = 0; i < level; ++i )
		{
			ChargeTank pTank = m_pChargeTanks[i].GetComponent<ChargeTank>();
			pTank.SetTankState( ChargeTank.TankState.FULL );
		}
		for ( int i = level; i < m_pChargeTanks.Length; ++i )
		{
			ChargeTank pTank = m_pChargeTanks[i].GetComponent<ChargeTank>();
			pTank.SetTankState( ChargeTank.TankState.EMPTY );
		}
	}
}
