// Stand-in for Unity's yield instructions, Coroutine and AsyncOperation (not Unity): what a coroutine may wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal object waitOn;      // what the last yield returned
		internal int frame;          // frame of the last yield
		internal double until;       // WaitForSeconds: scaled time to resume at
		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressField;
		public bool isDone { get { return done; } }
		public float progress { get { return progressField; } }
		public bool allowSceneActivation { get; set; } = true;
	}
}
