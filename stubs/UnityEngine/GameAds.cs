// Stand-in for the app store's purchase service: every purchase answers unpaid.
using UnityEngine;

public static class GameAds
{
	public static bool BuyFullVersion()
	{
		Host.Events.Add("store BuyFullVersion: not paid");
		return false;
	}
}
