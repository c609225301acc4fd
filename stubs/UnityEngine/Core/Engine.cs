// Stand-in for Unity's player loop (not Unity): lifecycle messages by name, coroutines, Invoke timers, destroys and the frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class Timer { public MonoBehaviour target; public string method; public double due; }

		internal static readonly List<GameObject> objects = new List<GameObject>();          // creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();  // creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static int suspend, buildingPrefab;   // suspend > 0: no lifecycle messages (scene builder, cloning, prefab)
		internal static SceneData buildingScene;
		internal static bool quitSent;

		internal static bool Live(GameObject go) { return go != null && !go.destroyed && !go.isAsset; }

		// The object and its descendants, parents first.
		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.children.ToArray())
				foreach (var g in Tree(c.gameObject)) yield return g;
		}

		internal static void SetScene(GameObject go, SceneData scene, bool asset)
		{
			foreach (var g in Tree(go)) { g.scene = scene; g.isAsset |= asset; }
		}

		// ---- lifecycle: Awake once when first active, OnEnable/OnDisable following active and enabled ----

		internal static void Refresh(MonoBehaviour mb)
		{
			var go = mb.gameObject;
			if (suspend > 0 || mb.dying || !Live(go) || go.dying) return;
			if (go.activeInHierarchy)
			{
				if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
				if (mb.destroyed || !go.activeInHierarchy) return;
				if (mb.enabled && !mb.enableSent) { mb.enableSent = true; Send(mb, "OnEnable"); }
				else if (!mb.enabled && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
			}
			else
			{
				if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
				StopAll(mb);
			}
		}

		internal static void RefreshObject(GameObject go) { if (suspend == 0 && Live(go)) foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Refresh(mb); }
		internal static void RefreshTree(GameObject go) { if (suspend == 0 && Live(go)) foreach (var g in Tree(go).ToArray()) RefreshObject(g); }

		// ---- destroy ----

		internal static void DestroyNow(Object obj)
		{
			if (!obj || obj.dying) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			obj.dying = true;
			if (obj is GameObject go)
			{
				var all = Tree(go).ToArray();
				foreach (var g in all) g.dying = true;
				var mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
				foreach (var mb in mbs) if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
				foreach (var mb in mbs) Finish(mb);
				foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
				var p = go.transform.parentField;
				if (p != null) p.children.Remove(go.transform);
				return;
			}
			if (obj is MonoBehaviour m)
			{
				if (m.enableSent) { m.enableSent = false; Send(m, "OnDisable"); }
				Finish(m);
			}
			obj.destroyed = true;
			if (obj is Component comp && comp.gameObjectField != null) comp.gameObjectField.components.Remove(comp);
		}

		static void Finish(MonoBehaviour mb)
		{
			StopAll(mb);
			invokes.RemoveAll(i => i.target == mb);
			if (mb.awoken) { mb.awoken = false; Send(mb, "OnDestroy"); }
		}

		// ---- messages, found by name at any access level, inherited ones included ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				var named = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToArray();
				m = named.FirstOrDefault(x => x.GetParameters().Length == args) ?? (args == 1 ? named.FirstOrDefault() : null);
			}
			return methods[key] = m;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// Calls the message if the script has it (an IEnumerator result runs as a coroutine); exceptions are logged.
		internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			try
			{
				if (Call(mb, m, arg) is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			catch (Exception e) { StandIn.Host.ReportException(e); }
			return true;
		}

		internal static void SendToAll(string name, object arg)
		{
			foreach (var mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Send(mb, name, arg, true);
		}

		// ---- coroutines ----

		internal static bool CanStart(MonoBehaviour mb)
		{
			if (mb.destroyed || !Live(mb.gameObject)) return false;
			if (mb.gameObject.activeInHierarchy) return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
			return false;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!CanStart(mb)) return null;
			var co = new Coroutine { owner = mb, routine = routine, method = method };
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static void Stop(Coroutine co) { co.done = true; coroutines.Remove(co); }
		internal static void StopAll(MonoBehaviour mb) { foreach (var co in coroutines.Where(c => c.owner == mb).ToArray()) Stop(co); }

		// Runs the coroutine to its next yield and records what it waits on; finished waits continue at once.
		static void Resume(Coroutine co)
		{
			while (!co.done)
			{
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception e) { StandIn.Host.ReportException(e); more = false; }
				if (co.done) return;
				if (!more) { Stop(co); foreach (var w in co.waiters.ToArray()) Resume(w); return; }
				object y = co.routine.Current;
				co.waitOn = y; co.frame = Time.frames;
				if (y is WaitForSeconds ws) co.until = Time.timeD + ws.seconds;
				else if (y is Coroutine child) { if (!child.done) { child.waiters.Add(co); return; } continue; }
				else if (y is AsyncOperation op) { if (!op.isDone) return; continue; }
				else if (y is CustomYieldInstruction cy) { if (Ready(co, cy)) continue; return; }
				else if (y is IEnumerator inner)
				{
					var nested = new Coroutine { owner = co.owner, routine = inner };
					coroutines.Add(nested);
					co.waitOn = nested;
					nested.waiters.Add(co);
					Resume(nested);
				}
				return;
			}
		}

		static bool Ready(Coroutine co, CustomYieldInstruction cy)
		{
			try { return !cy.keepWaiting; }
			catch (Exception e) { StandIn.Host.ReportException(e); Stop(co); return false; }
		}

		// Resumes the coroutines whose wait of that kind is over (kind: null/seconds/custom/async, end of frame, fixed).
		static void ResumeDue(Func<Coroutine, bool> due)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Stop(co); continue; }
				if (due(co)) Resume(co);
			}
		}

		static bool FrameDue(Coroutine co)
		{
			if (co.frame >= Time.frames) return false;
			object y = co.waitOn;
			if (y == null) return true;
			if (y is WaitForSeconds) return Time.timeD + 1e-6 >= co.until;
			// A wait on an operation whose allowSceneActivation is false resumes once its progress
			// reaches 0.9. In Unity such a coroutine stays suspended until the operation
			// completes, and it cannot complete before activation is allowed.
			if (y is AsyncOperation op) return op.isDone || (!op.allowSceneActivation && op.progress >= 0.9f - 1e-4f);
			if (y is CustomYieldInstruction cy) return Ready(co, cy);
			return !(y is WaitForEndOfFrame || y is WaitForFixedUpdate || y is Coroutine || y is IEnumerator);
		}

		// ---- the frame ----

		internal static void Frame()
		{
			Time.frames++;
			// Every frame advances by the fixed FrameTime times timeScale. In Unity, deltaTime
			// follows the real time that has elapsed.
			Time.delta = Time.FrameTime * Time.timeScale;
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);

			// Fixed steps catch up with scaled time without any limit. Unity caps how far time
			// advances in one frame at Time.maximumDeltaTime, which limits the catch-up steps.
			while (Time.timeScale > 0f && Time.fixedD + Time.fixedDeltaTime <= Time.scaled + 1e-6)
			{
				Time.fixedD += Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					Run("FixedUpdate");
					try { Physics.Simulate(); } catch (Exception e) { StandIn.Host.ReportException(e); }
					ResumeDue(co => co.waitOn is WaitForFixedUpdate);
				}
				finally { Time.inFixed = false; }
			}

			foreach (var mb in behaviours.ToArray())
				if (!mb.started && Runs(mb)) { mb.started = true; Send(mb, "Start"); }
			Run("Update");

			ResumeDue(FrameDue);
			foreach (var t in invokes.Where(i => Time.timeD + 1e-6 >= i.due).ToArray())
			{
				invokes.Remove(t);
				if (!t.target.destroyed) Send(t.target, t.method);
			}

			Run("LateUpdate");
			ResumeDue(co => co.waitOn is WaitForEndOfFrame);

			for (int guard = 0; guard < 100; guard++)
			{
				var due = destroyQueue.Where(d => Time.timeD + 1e-6 >= d.Value).ToArray();
				if (due.Length == 0) break;
				foreach (var d in due) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			}

			SceneManager.ProcessPending();
			if (StandIn.Host.QuitRequested && !quitSent) { quitSent = true; SendToAll("OnApplicationQuit", null); }
			Input.EndFrame();
			Time.scaled += Time.delta;
			Time.unscaled += Time.FrameTime;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && Live(mb.gameObject) && mb.gameObject.activeInHierarchy; }

		static void Run(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && Runs(mb) && FindMethod(mb.GetType(), message, 0) != null) Send(mb, message);
		}

		internal static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			suspend = buildingPrefab = 0; buildingScene = null; quitSent = false;
		}
	}
}
