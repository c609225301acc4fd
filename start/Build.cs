using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The scene builders' toolkit: objects, components with the values Unity's loader gives them,
/// serialized fields set by reflection, UI controls and blank placeholder assets.
/// </summary>
public static class Build
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>A GameObject under parent; UI objects get a RectTransform.</summary>
	public static GameObject Go(string name, Component parent = null, bool ui = false)
	{
		var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject Ui(string name, Component parent) { return Go(name, parent, true); }

	public static GameObject At(this GameObject go, float x, float y, float z)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>Adds T as a scene file would hold it: null arrays, lists, strings and serializable classes are filled.</summary>
	public static T Add<T>(this GameObject go) where T : Component
	{
		var c = go.GetComponent<T>() ?? go.AddComponent<T>();
		Fill(c, 0);
		return c;
	}

	public static T Add<T>(this Component c) where T : Component { return c.gameObject.Add<T>(); }

	public static T Add<T>(string name, Component parent, bool ui = false) where T : Component { return Go(name, parent, ui).Add<T>(); }

	/// <summary>A ScriptableObject made as an asset would be, then filled.</summary>
	public static T Asset<T>() where T : ScriptableObject
	{
		var a = ScriptableObject.CreateInstance<T>();
		Fill(a, 0);
		return a;
	}

	// Unity never leaves a serialized array, list, string or [Serializable] class null.
	static void Fill(object o, int depth)
	{
		for (var t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(All))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.GetValue(o) != null) continue;
				var ft = f.FieldType;
				object v = null;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (depth < 4 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					v = Activator.CreateInstance(ft);
					Fill(v, depth + 1);
				}
				if (v != null) f.SetValue(o, v);
			}
	}

	/// <summary>Sets fields by name, any access level (private [SerializeField] ones as Unity's loader does): Set(o, "a", 1, "b", x).</summary>
	public static T Set<T>(this T o, params object[] nameValues)
	{
		for (int i = 0; i < nameValues.Length; i += 2) FieldOf(o, (string)nameValues[i]).SetValue(o, nameValues[i + 1]);
		return o;
	}

	/// <summary>Reads a field by name, any access level.</summary>
	public static object Get(this object o, string name) { return FieldOf(o, name).GetValue(o); }

	static FieldInfo FieldOf(object o, string n)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(n, All);
			if (f != null) return f;
		}
		throw new MissingFieldException(o.GetType().Name, n);
	}

	public static T[] Arr<T>(params T[] items) { return items; }

	/// <summary>An IPanelEvent whose switcher (a PanelSwitcherSimple on the target) activates target.</summary>
	public static IPanelEvent Event(IPanel target)
	{
		var switcher = target.gameObject.Add<PanelSwitcherSimple>();
		switcher.target = target;
		return new IPanelEvent().Set("switcher", switcher);
	}

	// ---- UI ----

	public static GameObject Canvas(string name, Component parent = null)
	{
		var go = Ui(name, parent);
		go.Add<Canvas>();
		go.Add<CanvasScaler>();
		go.Add<MobileCanvasScaler>();
		return go;
	}

	public static Text Text(string name, Component parent, string text = "")
	{
		var t = Ui(name, parent).Add<Text>();
		t.text = text;
		return t;
	}

	public static Image Img(string name, Component parent) { return Ui(name, parent).Add<Image>(); }

	/// <summary>A button wired to the handler the scripts name for it.</summary>
	public static Button Btn(string name, Component parent, UnityAction onClick = null)
	{
		var b = Ui(name, parent).Add<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Toggle Tgl(string name, Component parent, bool on = false)
	{
		var t = Ui(name, parent).Add<Toggle>();
		t.isOn = on;
		return t;
	}

	public static Toggle[] Tgls(string prefix, int count, Component parent)
	{
		var list = new Toggle[count];
		for (int i = 0; i < count; i++) list[i] = Tgl(prefix + (i + 1), parent);
		return list;
	}

	public static InputField Field(string name, Component parent)
	{
		var go = Ui(name, parent);
		var f = go.Add<InputField>();
		f.textComponent = Text("Text", go.transform);
		return f;
	}

	/// <summary>The two looks (normal, selected) SelectableTransitionStates switches between.</summary>
	public static SelectableTransitionStates States(Selectable s)
	{
		var st = s.gameObject.Add<SelectableTransitionStates>();
		st.updateSourceImage = false;
		st.transitions = new List<SelectableTransitionStates.Transition> { new SelectableTransitionStates.Transition(), new SelectableTransitionStates.Transition() };
		return st;
	}

	public static CanvasGroup Group(string name, Component parent) { return Ui(name, parent).Add<CanvasGroup>(); }

	// ---- placeholders (no art) ----

	public static Sprite Sprite() { return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); }
	public static Material Mat() { return new Material((Shader)null); }
	public static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

	/// <summary>A collider of the given size (trigger or solid) on go, on a layer.</summary>
	public static BoxCollider Box(this GameObject go, Vector3 size, bool trigger = false, int layer = 0)
	{
		var c = go.Add<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		go.layer = layer;
		return c;
	}

	public static SphereCollider Sphere(this GameObject go, float radius, bool trigger = true)
	{
		var c = go.Add<SphereCollider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	public static Camera Cam(string name, Component parent, bool listener = false)
	{
		var go = Go(name, parent);
		if (listener) go.Add<AudioListener>();
		return go.Add<Camera>();
	}
}
