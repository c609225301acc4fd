using UnityEngine;

/// <summary>
/// Settings that depend on the build: the platform name sent with analytics and the store address
/// of the full version.
/// </summary>
public static class LoadConfigDynamic
{
	public static string FullversionURL = "https://store.example/YOUR_FULL_VERSION_ID";

	public static string platform
	{
		get { return Application.isMobilePlatform ? "Mobile" : "Standalone"; }
	}
}
