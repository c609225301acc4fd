// Base of every test. Its constructor gives the test a fresh temporary folder for PlayerPrefs (GAME_DATA_DIR, see
// DataDir) and for the GameUp stand-in (GAMEUP_DIR, a folder in it), no WWW host (GAME_WWW_HOST unset), a reset
// stand-in engine (Host.Reset) and the static fields of the game
// (Game assembly) and of the GameUp and I2.Loc stand-ins put back as they were before the first test: values set back,
// collections (also nested ones) refilled with what they held. StartGame(mobile) starts the program as start/ does:
// registers start's scene builders and loads the menu scene. Dispose deletes the folder. Tests run one at a time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static List<Action> restore;
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("GAMEUP_DIR", Path.Combine(DataDir, "gameup"));
		Environment.SetEnvironmentVariable("GAME_WWW_HOST", null);
		Host.Reset();
		if (restore == null) restore = Snapshot();
		foreach (Action a in restore) a();
	}

	protected void StartGame(bool mobile = false)
	{
		Host.IsMobile = mobile;
		Scenes.RegisterAll();
		Host.Start("MenuPanels");
	}

	// A local listener that WWW is pointed at (GAME_WWW_HOST); it queues each request's path and query.
	protected static HttpListener Listen(ConcurrentQueue<string> received)
	{
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		var http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext c = http.GetContext();
					received.Enqueue(c.Request.RawUrl);
					c.Response.Close();
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("GAME_WWW_HOST", "http://127.0.0.1:" + port);
		return http;
	}

	// What the action prints (the game's log lines).
	protected static string Log(Action action)
	{
		TextWriter was = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(was); }
		return log.ToString();
	}

	public virtual void Dispose()
	{
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}

	static List<Action> Snapshot()
	{
		var actions = new List<Action>();
		var types = typeof(GameProgress).Assembly.GetTypes()
			.Concat(typeof(Host).Assembly.GetTypes().Where(t => t.Namespace == "GameUp" || t.Namespace == "I2.Loc"));
		foreach (Type t in types.Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsLiteral) continue;
				object value = f.GetValue(null);
				Action contents = Contents(value);
				if (!f.IsInitOnly) actions.Add(() => f.SetValue(null, value));
				if (contents != null) actions.Add(contents);
			}
		return actions;
	}

	// Puts a collection's snapshot contents back (arrays element by element), then those of collections inside it.
	static Action Contents(object value)
	{
		if (value is Array array)
		{
			var copy = (Array)array.Clone();
			return () => Array.Copy(copy, array, copy.Length);
		}
		Type c = value?.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
		if (c == null || (bool)c.GetProperty("IsReadOnly").GetValue(value)) return null;
		object[] items = ((IEnumerable)value).Cast<object>().ToArray();
		MethodInfo clear = c.GetMethod("Clear"), add = c.GetMethod("Add");
		Action[] inner = items.Select(i => i != null && i.GetType().IsGenericType && i.GetType().GetGenericTypeDefinition() == typeof(KeyValuePair<,>)
			? i.GetType().GetProperty("Value").GetValue(i) : i).Select(Contents).Where(a => a != null).ToArray();
		return () =>
		{
			clear.Invoke(value, null);
			foreach (object i in items) add.Invoke(value, new[] { i });
			foreach (Action a in inner) a();
		};
	}
}
