/*
 * Checks the app's bundle identifier for "lite" after lowercasing it, so the match ignores case.
 */
using System;
using UnityEngine;

public static class CannonFlightApp
{
    public static bool IsLiteVersion
	{
		get
		{
			return GetBundleIdentifier().ToLower().Contains("lite");
		}
	}

	private static string GetBundleIdentifier()
	{
		return Application.bundleIdentifier;
	}
}
