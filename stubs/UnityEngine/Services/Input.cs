// Stand-in for Unity's Input, KeyCode and Touch (not Unity): state is fed by StandIn.Host, edges last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, U = 117
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		// Ids: "b"+button, "k"+KeyCode, "m"+mouse button.
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), autoRelease = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touchList = new Touch[0];
		internal static string[] joystickNames = new string[0];

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

		public static bool GetButtonDown(string name) { return down.Contains("b" + name); }
		public static bool GetButtonUp(string name) { return up.Contains("b" + name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool GetKey(KeyCode key) { return held.Contains("k" + key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains("k" + key); }
		public static bool GetMouseButton(int button) { return held.Contains("m" + button); }

		internal static void Set(string id, bool isDown)
		{
			if (isDown ? held.Add(id) : held.Remove(id)) (isDown ? down : up).Add(id);
		}

		internal static void Press(string id) { Set(id, true); autoRelease.Add(id); }

		/// <summary>Core calls this at frame end: edges end, keys pressed with Host.PressKey go up (seen next frame).</summary>
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			foreach (string id in autoRelease) Set(id, false);
			autoRelease.Clear();
		}

		/// <summary>Called by Host.Reset; also restores the other services' host-set state.</summary>
		internal static void ResetState()
		{
			held.Clear(); down.Clear(); up.Clear(); autoRelease.Clear(); axes.Clear();
			touchList = new Touch[0]; joystickNames = new string[0];
			StandIn.Host.ResetServices();
		}
	}
}
