// Stand-in for Unity's Resources (not Unity): ScriptableObjects filled from src/Resources/<path>.json, else host-registered assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object found;
			if (cache.TryGetValue(key, out found) && found) return found;
			string file = typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) ? FindJson(path) : null;
			if (file != null)
			{
				var so = ScriptableObject.CreateInstance(systemTypeInstance);
				so.name = Path.GetFileName(path);
				using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					Fill(so, doc.RootElement);
				found = so;
			}
			else if (registered.TryGetValue(path, out found))
			{
				if (typeof(Component).IsAssignableFrom(systemTypeInstance) && found is GameObject go) found = go.GetComponent(systemTypeInstance);
				else if (systemTypeInstance == typeof(GameObject) && found is Component c) found = c.gameObject;
				if (found != null && !systemTypeInstance.IsInstanceOfType(found)) found = null;
			}
			if (found != null) cache[key] = found;
			return found;
		}

		/// <summary>
		/// Any path gives a registered asset or a blank one named after the path, unlike Unity,
		/// which returns only assets that really are built in and reports an error for other paths.
		/// </summary>
		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Placeholder(typeof(T), path); }

		internal static void Reset() { registered.Clear(); cache.Clear(); }

		static string FindJson(string path)
		{
			string rel = Path.Combine("Resources", path + ".json");
			string f = Path.Combine(AppContext.BaseDirectory, rel);
			if (File.Exists(f)) return f;
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(f = Path.Combine(d.FullName, "src", rel))) return f;
			return null;
		}

		// A blank asset of that type named name (no art), or null when the type cannot stand alone.
		static Object Placeholder(Type t, string name)
		{
			Object o;
			if (registered.TryGetValue(name, out o) && t.IsInstanceOfType(o)) return o;
			if (t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t == typeof(Object)) return null;
			o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		static void Fill(object target, JsonElement json)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			foreach (var prop in json.EnumerateObject())
			{
				FieldInfo f = null;
				for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
					f = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.IsPublic || x.IsDefined(typeof(SerializeField), true))
						.OrderBy(x => x.Name == prop.Name ? 0 : 1)
						.FirstOrDefault(x => string.Equals(x.Name, prop.Name, StringComparison.OrdinalIgnoreCase));
				if (f != null) f.SetValue(target, Convert(prop.Value, f.FieldType, f.GetValue(target)));
			}
		}

		static object Convert(JsonElement e, Type t, object existing)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
			if (t.IsPrimitive) return System.Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetDouble(), t);
			if (typeof(Object).IsAssignableFrom(t)) return e.ValueKind == JsonValueKind.String ? Placeholder(t, e.GetString()) : null;
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Convert(x, et, null)).ToList() : new List<object>();
				IList r = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < items.Count; i++) { if (t.IsArray) r[i] = items[i]; else r.Add(items[i]); }
				return r;
			}
			object o = existing ?? Activator.CreateInstance(t, true);
			Fill(o, e);
			return o;
		}
	}
}
