// Stand-in for Unity's Animator, Animation, AnimationClip and ParticleSystem (not Unity): they keep what is set on them, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

		public static int StringToHash(string name)
		{
			int h = 17;
			unchecked { foreach (char c in name) h = h * 31 + c; }
			return h;
		}

		public void SetTrigger(int id) { triggers.Add(id); }
		/// <summary>Stand-in only: whether the trigger was set and not reset (nothing consumes triggers here).</summary>
		public bool HasTrigger(string name) { return triggers.Contains(StringToHash(name)); }
		public void SetBool(int id, bool value) { bools[id] = value; }
		public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public void SetFloat(int id, float value) { }
	}

	public class AnimationClip : Object
	{
		/// <summary>Settable here (read-only in Unity) so a host can make a placeholder clip of some length.</summary>
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;

		public bool Play() { return clip != null; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
	}
}
