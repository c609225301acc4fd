// Stand-in for Unity's UnityEngine.SceneManagement (not Unity): scenes made by host-registered builders, single/additive, async with held activation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		public string name;
		public int buildIndex;
		public bool loaded, unloaded;
	}

	public struct Scene
	{
		internal SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name { get { return data?.name; } }
		public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
		public bool isLoaded { get { return data != null && data.loaded && !data.unloaded; } }
	}

	public static class SceneManager
	{
		internal sealed class Pending { public SceneData scene; public LoadSceneMode mode; public AsyncOperation op; }

		internal static readonly List<string> buildOrder = new List<string>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<SceneData> scenes = new List<SceneData>();   // loaded and loading, in load order
		internal static readonly List<Pending> pending = new List<Pending>();
		internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
		internal static SceneData active;

		public static int sceneCount { get { return scenes.Count; } }
		public static Scene GetActiveScene() { return new Scene(active); }
		public static Scene GetSceneAt(int index) { return new Scene(scenes[index]); }
		public static Scene GetSceneByName(string name) { return new Scene(scenes.FirstOrDefault(s => s.name == name)); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded || !scenes.Contains(scene.data)) throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
			active = scene.data;
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Request(sceneName, mode, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Request(sceneName, mode, new AsyncOperation()); }

		public static bool UnloadScene(string sceneName) { return Unload(scenes.FirstOrDefault(s => s.name == sceneName)); }
		public static bool UnloadScene(int sceneBuildIndex) { return Unload(scenes.FirstOrDefault(s => s.buildIndex == sceneBuildIndex)); }

		static AsyncOperation Request(string name, LoadSceneMode mode, AsyncOperation op)
		{
			if (name == null || !builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var sd = new SceneData { name = name, buildIndex = buildOrder.IndexOf(name) };
			scenes.Add(sd);
			pending.Add(new Pending { scene = sd, mode = mode, op = op });
			return op;
		}

		// End of frame: synchronous loads happen; async ones advance 0.3 a frame, held at 0.9 until activation is allowed.
		// As Unity: async loads run in order, so the ones behind a held load wait for it.
		internal static void ProcessPending()
		{
			bool held = false;
			foreach (var p in pending.ToArray())
			{
				if (p.scene.unloaded) { pending.Remove(p); if (p.op != null) { p.op.done = true; p.op.progressField = 1f; } continue; }
				if (p.op != null)
				{
					if (held) continue;
					p.op.progressField = Math.Min(0.9f, p.op.progressField + 0.3f);
					held = !p.op.allowSceneActivation;
					if (p.op.progressField < 0.9f - 1e-4f || held) continue;
				}
				pending.Remove(p);
				Load(p.scene, p.mode);
				if (p.op != null) { p.op.progressField = 1f; p.op.done = true; }
			}
		}

		internal static void Load(SceneData sd, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.objects.ToArray())
					if (Engine.Live(go) && go.transform.parent == null && go.scene != ddol) Engine.DestroyNow(go);
				foreach (var s in scenes.ToArray()) if (s != sd && s.loaded) { s.unloaded = true; scenes.Remove(s); }
			}
			if (!scenes.Contains(sd)) scenes.Add(sd);
			sd.loaded = true;
			if (mode == LoadSceneMode.Single || active == null || active.unloaded) active = sd;
			var previous = Engine.buildingScene;
			Engine.buildingScene = sd;
			Engine.suspend++;
			try { builders[sd.name](); }
			catch (Exception e) { StandIn.Host.ReportException(e); }
			finally { Engine.suspend--; Engine.buildingScene = previous; }
			foreach (var go in Engine.objects.ToArray()) Engine.RefreshObject(go);
		}

		static bool Unload(SceneData sd)
		{
			// The last loaded scene can be unloaded here, leaving no active scene, unlike Unity,
			// which refuses to unload the last loaded scene.
			if (sd == null || sd.unloaded) return false;
			foreach (var go in Engine.objects.ToArray())
				if (Engine.Live(go) && go.transform.parent == null && go.scene == sd) Engine.DestroyNow(go);
			sd.unloaded = true;
			scenes.Remove(sd);
			if (active == sd) active = scenes.FirstOrDefault(s => s.loaded);
			return true;
		}

		internal static void Reset()
		{
			buildOrder.Clear(); builders.Clear(); scenes.Clear(); pending.Clear(); active = null;
		}
	}
}
