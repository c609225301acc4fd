// Stand-in for Unity's Animator, Animation, AnimationClip and ParticleSystem (not Unity): they keep what is set on them, nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		int lastSet;

		public static int StringToHash(string name)
		{
			int h = 17;
			unchecked { foreach (char c in name) h = h * 31 + c; }
			names[h] = name;
			return h;
		}

		/// <summary>Stand-in only: the name of the trigger last set or bool last set true (the pose it starts), null when none.</summary>
		public string lastParameter { get { string n; return names.TryGetValue(lastSet, out n) ? n : null; } }

		public void SetTrigger(int id) { triggers.Add(id); lastSet = id; }
		/// <summary>Stand-in only: whether the trigger was set and not reset (nothing consumes triggers here).</summary>
		public bool HasTrigger(string name) { return triggers.Contains(StringToHash(name)); }
		public void SetBool(int id, bool value) { bools[id] = value; if (value) lastSet = id; }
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
