// Stand-in for Unity's Application, RuntimePlatform, Debug, Screen, RenderSettings and Gizmos (not Unity): a lite desktop player, mobile when the host says so.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

	public static class Application
	{
		/// <summary>GAME_DATA_DIR, else ~/.local/share/game-standin; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-standin");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return StandIn.Host.IsMobile; } }
		public static RuntimePlatform platform { get { return StandIn.Host.IsMobile ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; } }
		public static string bundleIdentifier { get { return StandIn.Host.BundleIdentifier; } }
		/// <summary>
		/// Fixed in this stub, unlike Unity, which gives the version set in the player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
			StandIn.Host.LastOpenedURL = url;
		}

		public static void Quit() { StandIn.Host.QuitRequested = true; }
		// As Unity: a quit cancelled in OnApplicationQuit is dropped; a later Quit asks again.
		public static void CancelQuit() { StandIn.Host.QuitRequested = false; Engine.quitSent = false; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
		/// <summary>
		/// Width and height change at once and fullscreen is ignored in this stub, unlike Unity,
		/// where the switch takes effect when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
