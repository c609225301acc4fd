// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject (not Unity): shortcuts, enabled, coroutines, Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectField;
		internal bool autoAdded;

		// As Unity: a destroyed component's game object can't be reached.
		public GameObject gameObject { get { if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); return gameObjectField; } }
		/// <summary>
		/// Unlike gameObject above, this still returns the transform after the component is
		/// destroyed. Unity throws MissingReferenceException here too.
		/// </summary>
		public Transform transform { get { return gameObjectField?.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField == value) return; enabledField = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
		}

		public bool isActiveAndEnabled { get { return enabledField && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			if (!Engine.CanStart(this)) return null;
			var routine = (IEnumerator)Engine.Call(this, m, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Engine.Stop(routine); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine).ToArray()) Engine.Stop(c); }
		public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.method == methodName).ToArray()) Engine.Stop(c); }

		public void Invoke(string methodName, float time)
		{
			if (Engine.FindMethod(GetType(), methodName, 0) == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			Engine.invokes.Add(new Engine.Timer { target = this, method = methodName, due = Time.timeD + time });
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only constructs the instance. Unity's CreateInstance also sends Awake and OnEnable to
		/// the new object.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
