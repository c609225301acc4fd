// Stand-in for Unity's Animator, Animation, AnimationClip and ParticleSystem (not Unity): they keep what is set on them, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();

		public static int StringToHash(string name)
		{
			int h = 17;
			unchecked { foreach (char c in name) h = h * 31 + c; }
			return h;
		}

		public void SetTrigger(int id) { triggers.Add(id); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { triggers.Remove(id); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		/// <summary>Stand-in only: whether the trigger was set and not reset (nothing consumes triggers here).</summary>
		public bool HasTrigger(string name) { return triggers.Contains(StringToHash(name)); }
		public void SetBool(int id, bool value) { bools[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public void SetFloat(int id, float value) { floats[id] = value; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
	}

	public class AnimationClip : Object
	{
		/// <summary>Settable here (read-only in Unity) so a host can make a placeholder clip of some length.</summary>
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		float started = float.NegativeInfinity;

		public bool Play() { started = Time.time; return clip != null; }
		public bool isPlaying { get { return clip != null && Time.time - started < clip.length; } }
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
	}
}
