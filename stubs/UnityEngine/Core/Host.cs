// Stand-in host (not Unity), ENGINE-CORE part: scenes, prefabs, resources, start, stepping frames, application messages, reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static partial class Host
	{
		public static bool QuitRequested { get; internal set; }
		public static int ExceptionCount { get; private set; }

		// A script's exception: printed as Unity's console would, counted, and the loop goes on.
		internal static void ReportException(Exception e)
		{
			ExceptionCount++;
			string stack = e.StackTrace ?? "";
			int cut = stack.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
			Console.Error.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + (cut >= 0 ? stack.Substring(0, cut) : stack).TrimEnd());
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!SceneManager.builders.ContainsKey(name)) SceneManager.buildOrder.Add(name);
			SceneManager.builders[name] = build;
		}

		public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; Resources.cache.Clear(); }

		// An asset root: it and everything made while build runs never run, are not found by Find*, survive scene loads.
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			Engine.buildingPrefab++;
			Engine.suspend++;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				Engine.SetScene(go, null, true);
				return go;
			}
			finally { Engine.buildingPrefab--; Engine.suspend--; }
		}

		public static void Start(string firstScene)
		{
			if (!SceneManager.builders.ContainsKey(firstScene)) { Debug.LogError("Scene '" + firstScene + "' is not registered."); return; }
			var sd = new SceneData { name = firstScene, buildIndex = SceneManager.buildOrder.IndexOf(firstScene) };
			SceneManager.scenes.Add(sd);
			SceneManager.active = sd;
			var methods = InitMethods();
			// Only BeforeSceneLoad and AfterSceneLoad methods are ever invoked, so a method marked
			// with any other load type never runs here, whereas Unity calls its earlier load types
			// before the first scene loads.
			Invoke(methods, RuntimeInitializeLoadType.BeforeSceneLoad);
			SceneManager.Load(sd, LoadSceneMode.Additive);
			Invoke(methods, RuntimeInitializeLoadType.AfterSceneLoad);
		}

		static List<MethodInfo> InitMethods()
		{
			try { Assembly.Load("Game"); } catch (Exception) { }
			var r = new List<MethodInfo>();
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				string n = asm.GetName().Name;
				if (asm.IsDynamic || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib") continue;
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && !m.ContainsGenericParameters) r.Add(m);
			}
			return r;
		}

		static void Invoke(List<MethodInfo> methods, RuntimeInitializeLoadType when)
		{
			foreach (var m in methods.Where(x => x.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType == when))
			{
				try { m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null); }
				catch (Exception e) { ReportException(e); }
			}
		}

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }
		public static void Run(float seconds) { Step((int)Math.Round(seconds / Time.FrameTime)); }

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (int i = (int)Math.Round(maxSeconds / Time.FrameTime); i > 0; i--)
			{
				if (condition()) return true;
				Engine.Frame();
			}
			return condition();
		}

		public static void SendApplicationFocus(bool focus) { Engine.SendToAll("OnApplicationFocus", focus); }
		public static void SendApplicationPause(bool pause) { Engine.SendToAll("OnApplicationPause", pause); }

		// For tests: forget every object (no OnDestroy), scene, registration, timer and the time; reset input, prefs, physics and the screen size.
		public static void Reset()
		{
			Engine.Reset();
			SceneManager.Reset();
			Resources.Reset();
			Time.Reset();
			QuitRequested = false;
			ExceptionCount = 0;
			Input.ResetState();
			PlayerPrefs.Reload();
			Physics.ResetState();
			Screen.width = 1920;
			Screen.height = 1080;
		}
	}
}
