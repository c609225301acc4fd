// Stand-in for Unity's GameObject (not Unity): components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformField;
		internal bool activeSelfField = true;
		internal bool isAsset;
		internal SceneData scene;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.buildingPrefab > 0;
			scene = Engine.buildingScene ?? SceneManager.active;
			Engine.objects.Add(this);
			transformField = (Transform)AddComponentInternal(typeof(Transform), false);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get { return transformField; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any integer is stored as the layer here, unlike Unity, whose setter rejects values
		/// outside 0 to 31 with an error and leaves the layer unchanged.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// A plain string comparison: a tag name that was never defined just gives false in this
		/// stub, unlike Unity, which logs an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			activeSelfField = value;
			Engine.RefreshTree(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, true); }

		internal Component AddComponentInternal(Type type, bool require)
		{
			if (typeof(Transform).IsAssignableFrom(type) && transformField != null)
			{
				if (type == typeof(RectTransform) && !(transformField is RectTransform)) transformField = transformField.BecomeRect();
				// A second Transform request hands back the existing Transform here, unlike Unity,
				// which logs that the object already has such a component and returns null.
				return transformField;
			}
			// As Unity: the engine's own base types and abstract classes can't be added.
			if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
			{
				Debug.LogError("Cannot add component of type '" + type.Name + "' because it is abstract. Add a derived class instead.");
				return null;
			}
			if (require)
			{
				// As Unity: a component added for [RequireComponent] is handed out by a later AddComponent of its type.
				var auto = components.FirstOrDefault(c => c.GetType() == type && c.autoAdded);
				if (auto != null) { auto.autoAdded = false; return auto; }
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponentInternal(r.m_Type0, true).autoAdded = true;
			}
			var comp = (Component)Activator.CreateInstance(type, true);
			comp.gameObjectField = this;
			components.Add(comp);
			if (comp is MonoBehaviour mb) { Engine.behaviours.Add(mb); Engine.Refresh(mb); }
			return comp;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		// Depth first, this object first; only active objects unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Engine.Tree(this).Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transformField; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		// ---- messages ----

		// Reaches disabled behaviours and non-public methods; inactive objects get nothing.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (Engine.Live(this) && activeInHierarchy)
				foreach (var c in components.OfType<MonoBehaviour>().ToArray())
					if (!c.destroyed) received |= Engine.Send(c, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(go => Engine.Live(go) && go.activeInHierarchy && go.name == name); }
	}
}
