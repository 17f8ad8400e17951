/*
 * Shows a Unity Ads video only when the no-ads flag is unset, the zone is ready and 240 real-time
 * seconds have passed since the last one.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdService : MonoBehaviour
{
	private static float _lastAdTime;
	private static float AD_INTERVAL = 240f;

	void Awake()
	{
		if (Advertisement.isSupported)
		{
			Advertisement.allowPrecache = true;
			Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
		}
		else
		{
			Debug.Log("Platform not supported");
		}
	}

	public static bool ShowAd()
	{
		if(AdAvailable())
		{
			Advertisement.Show("defaultVideoAndPictureZone");
			return true;
		}
		return false;
	}

	static bool AdAvailable()
	{
		if(PlayerPrefs.GetInt("noads", -1) == 1) return false;

		if (!Advertisement.isReady("defaultVideoAndPictureZone"))
			return false;

		// The time is stamped when an ad is allowed, so an ad at 100 s blocks the next until after
		// 340 s.
		if(_lastAdTime == 0 || (Time.realtimeSinceStartup - _lastAdTime) > AD_INTERVAL)
		{
			_lastAdTime = Time.realtimeSinceStartup;
			return true;
		}

		return false;
	}

}
