// Stand-in host (not Unity), SERVICES part: what start/ and tests/ set for input, platform, bundle id and URLs.
using UnityEngine;

namespace StandIn
{
	public static partial class Host
	{
		internal const string LiteBundleIdentifier = "com.example.game.lite";
		internal static string BundleIdentifier = LiteBundleIdentifier;

		public static bool IsMobile { get; set; }
		public static string LastOpenedURL { get; internal set; }

		public static void SetButton(string name, bool down) { Input.Set("b" + name, down); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		/// <summary>Down now, released automatically after the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.Press("k" + key); }
		/// <summary>Held down until set up again.</summary>
		public static void SetKey(KeyCode key, bool down) { Input.Set("k" + key, down); }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void SetJoystickNames(params string[] names) { Input.joystickNames = names ?? new string[0]; }

		/// <summary>Called through Input.ResetState (Host.Reset): desktop, lite build, no URL opened, default screen and fog.</summary>
		internal static void ResetServices()
		{
			IsMobile = false;
			BundleIdentifier = LiteBundleIdentifier;
			LastOpenedURL = null;
			Screen.width = 1920; Screen.height = 1080;
			RenderSettings.fog = false;
		}
	}
}
