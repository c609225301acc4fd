/*
 * At runtime load, starts Mixpanel game tracking and sets up AppsFlyer with a key, an app id,
 * conversion data callbacks and a launch event.
 */
using UnityEngine;

public class TrackingInitialize {

	[RuntimeInitializeOnLoadMethod]
	static public void InitMixpanel()
	{
		MixpanelEvents.StartGame();
	}
	
	[RuntimeInitializeOnLoadMethod]
	static public void InitAppsflyer()
	{
		Debug.LogError("TODO: REPLACE ID WITH DEFINITE ONES AND REMOVE THIS ERROR!");
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		
		Debug.LogError("TODO: REPLACE ID WITH DEFINITE ONES AND REMOVE THIS ERROR!");
		AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");    
		
		// Conversion data is reported to the named object and methods, so these strings must match
		// a scene object and its handlers.
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
		AppsFlyer.trackAppLaunch();
	}
}
