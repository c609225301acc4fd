// Stand-in for Unity's Time and RuntimeInitializeOnLoadMethod (not Unity): simulated time, 1/60 s per frame, never the wall clock.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameTime = 1f / 60f;
		internal static double scaled, unscaled, fixedD;
		internal static float delta = FrameTime, scale = 1f;
		internal static int frames;
		internal static bool inFixed;

		internal static double timeD { get { return inFixed ? fixedD : scaled; } }

		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
		/// <summary>
		/// Always 1/60 s in this stub, unlike Unity, where it is the real, unscaled duration of the
		/// last frame.
		/// </summary>
		public static float unscaledDeltaTime { get { return FrameTime; } }
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Reset()
		{
			scaled = unscaled = fixedD = 0; frames = 0; scale = 1f; delta = FrameTime; fixedDeltaTime = 0.02f; inFixed = false;
		}
	}

	public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }

	[AttributeUsage(AttributeTargets.Method)]
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeOnLoadMethodAttribute() { }
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
		public RuntimeInitializeLoadType loadType { get; private set; }
	}
}
