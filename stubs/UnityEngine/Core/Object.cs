// Stand-in for Unity's Object (not Unity): null semantics for destroyed objects, Instantiate (hierarchy clone), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { HideInHierarchy = 1 }

	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal bool destroyed, dying;
		string m_Name = "";

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { var c = this as Component; return c != null ? (c.gameObject != null ? c.gameObject.name : "") : m_Name; }
			set { var c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value ?? ""; }
		}

		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return x.destroyed;
			if (xn) return y.destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		// The clone is a root at the original's world position and rotation, in the active scene.
		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (original is ScriptableObject so)
			{
				var copy = ScriptableObject.CreateInstance(so.GetType());
				CopyFields(so, copy, map, 0, true);
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// The memberwise clone shares every reference-type field with the original, unlike
				// Unity, whose Instantiate of such an asset gives a copy with its own data.
				var copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			Engine.suspend++;
			try
			{
				root = CloneTree(src, map, pairs);
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0, true);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
			}
			finally { Engine.suspend--; }
			Engine.RefreshTree(root);
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is GameObject g ? g.transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(s.name);
			if (s.transform is RectTransform) g.AddComponent<RectTransform>();
			g.tag = s.tag; g.layer = s.layer; g.hideFlags = s.hideFlags; g.activeSelfField = s.activeSelf;
			map[s] = g; map[s.transform] = g.transform;
			s.transform.CopyTo(g.transform);
			foreach (var c in s.components.ToArray())
			{
				if (c is Transform) continue;
				var n = g.AddComponentInternal(c.GetType(), false);
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in s.transform.children.ToArray())
				CloneTree(child.gameObject, map, pairs).transform.Attach(g.transform);
			return g;
		}

		static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

		// Serialized fields as Unity's Instantiate copies them; engine (stand-in) types copy all their fields, as Unity's native state.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth, bool stopAtCore)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && !(stopAtCore && coreTypes.Contains(t)); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					object v;
					if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
				}
			}
		}

		static bool Serializable(Type t)
		{
			// Any struct passes and is copied whole, private fields included, unlike Unity's
			// serializer, which copies only structs marked Serializable and only their serialized
			// fields.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// Nested collections such as a list of lists pass this check and are copied here,
			// unlike Unity's serializer, which does not serialize collections of collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (value == null || depth > 10 || !Serializable(type)) return false;
			if (value is Object o) { Object m; if (map.TryGetValue(o, out m)) result = m; return true; }
			if (type.IsValueType || value is string) return true;
			if (value is IList list)
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList r = type.IsArray ? Array.CreateInstance(et, list.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++)
				{
					object e;
					if (!TryCopy(list[i], et, map, depth + 1, out e)) e = list[i];
					if (type.IsArray) r[i] = e; else r.Add(e);
				}
				result = r; return true;
			}
			Type vt = value.GetType();
			// The copy takes the value's runtime type, so a derived instance in a base-typed field
			// stays derived, unlike Unity's default serializer, which copies such a field as its
			// declared type.
			object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(value, copy, map, depth + 1, false);
			result = copy; return true;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t)); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) Engine.SetScene(go.transform.root.gameObject, UnityEngine.SceneManagement.SceneManager.ddol, false);
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}
	}
}
