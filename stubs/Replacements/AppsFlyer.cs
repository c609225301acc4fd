// Stands in for the AppsFlyer attribution SDK (not AppsFlyer): logs each call; sends nothing and delivers no conversion data.
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
		Debug.Log("[AppsFlyer] setAppsFlyerKey " + key);
	}

	public static void setAppID(string id)
	{
		Debug.Log("[AppsFlyer] setAppID " + id);
	}

	public static void loadConversionData(string objectName, string method, string failMethod)
	{
		Debug.Log("[AppsFlyer] loadConversionData " + objectName + "." + method + " / " + failMethod + " (no conversion data is delivered)");
	}

	public static void trackAppLaunch()
	{
		Debug.Log("[AppsFlyer] trackAppLaunch (nothing sent)");
	}
}
