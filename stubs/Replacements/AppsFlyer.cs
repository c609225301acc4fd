// Stands in for the AppsFlyer attribution SDK (not AppsFlyer): keeps the values it is given and logs each call; sends nothing and delivers no conversion data.
using UnityEngine;

public static class AppsFlyer
{
	static string devKey, appId, callbackObject, callbackMethod, callbackFailMethod;

	public static void setAppsFlyerKey(string key)
	{
		devKey = key;
		Debug.Log("[AppsFlyer] setAppsFlyerKey " + key);
	}

	public static void setAppID(string id)
	{
		appId = id;
		Debug.Log("[AppsFlyer] setAppID " + id);
	}

	public static void loadConversionData(string objectName, string method, string failMethod)
	{
		callbackObject = objectName;
		callbackMethod = method;
		callbackFailMethod = failMethod;
		Debug.Log("[AppsFlyer] loadConversionData " + objectName + "." + method + " / " + failMethod + " (no conversion data is delivered)");
	}

	public static void trackAppLaunch()
	{
		Debug.Log("[AppsFlyer] trackAppLaunch (nothing sent)");
	}
}
