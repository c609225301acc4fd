using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named sequences: any number of handlers can register for a name, and a played sequence finishes
/// once every handler that took part has called its finished callback.
/// </summary>
public static class Sequences
{
	//registered sequences
	public delegate bool SequenceDelegate (string sequence, object sequenceStarter, Action finishedCallback, out Action stoppedHandler);
	static Dictionary<string, SequenceDelegate> sequenceHandlers = new Dictionary<string, SequenceDelegate>();

	//played sequences and their finishedCallbacks
	class Sequence
	{
		public readonly string name;
		public Action finishedCallback;
		/// <summary>
		/// Count of handlers that accepted this playing; the sequence is finished when it drops
		/// back to zero.
		/// </summary>
		public int activeRegistered;

		//the handlers for the called stop method
		public Action stoppedHandlers;

		public Sequence (string name)
		{
			this.name = name;
		}

		public void Stop ()
		{
			if (stoppedHandlers != null)
			{
				//call all registered callbacks
				Delegate[] handlers = stoppedHandlers.GetInvocationList();
				foreach (Action callback in handlers)
				{
					try
					{
						callback.Invoke ();
					}
					catch (Exception e)
					{
						Debug.LogError (string.Format("[Sequences] Sequence.Stop ({0}), Exception caught: {1}", name, e.ToString()));
					}
				}
				stoppedHandlers = null;
			}
		}

		public void Finish ()
		{
			stoppedHandlers = null;
			if (finishedCallback != null)
			{
				finishedCallback.Invoke();
			}
		}
	}
	static Dictionary<string, Sequence> currentSequences = new Dictionary<string, Sequence>();

	public static void RegisterSequenceHandler (string sequenceName, SequenceDelegate startHandler)
	{
		if (startHandler == null)
		{
			return;
		}

		// Adding a null entry first lets += build the multicast delegate for a new name.
		if (!sequenceHandlers.ContainsKey(sequenceName))
		{
			sequenceHandlers.Add (sequenceName, null);
		}
		sequenceHandlers[sequenceName] += startHandler;
	}

	public static void UnregisterSequenceHandler (string sequenceName, SequenceDelegate startHandler)
	{
		if (startHandler == null)
		{
			return;
		}

		if (sequenceHandlers.ContainsKey(sequenceName))
		{
			sequenceHandlers[sequenceName] -= startHandler;
		}
	}

	public static void PlaySequence (string sequenceName, object sequenceStarter, Action sequenceFinishedCallback)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log (string.Format("[Sequences] PlaySequence: '{0}', starter: '{1}'", sequenceName, sequenceStarter));
		}

		//Sequence can't be run are already called sequence
		if (currentSequences.ContainsKey(sequenceName))
		{
			// The caller's callback runs before the exception, so a duplicate play still completes
			// the caller's flow.
			if (sequenceFinishedCallback != null)
			{
				sequenceFinishedCallback.Invoke();
			}
			throw new Exception("[Sequences] Sequence '" + sequenceName + "' is already running!");
		}
		Sequence sequence = new Sequence(sequenceName);
		sequence.finishedCallback = sequenceFinishedCallback;
		currentSequences.Add (sequence.name, sequence);

		//call all registered callbacks
		SequenceDelegate delegateList;
		if (sequenceHandlers.TryGetValue(sequence.name, out delegateList))
		{
			// Each handler's finished callback decrements the shared count, so the sequence ends
			// only after all of them have reported. The play itself counts as one until every
			// handler has been started, so a handler that finishes at once can't end it early, and
			// a play that no handler took part in ends when the count is released below.
			Action localFinishedCallback = () => {
				sequence.activeRegistered--;
				if (sequence.activeRegistered <= 0)
				{
					currentSequences.Remove (sequence.name);
					if (sequence.finishedCallback != null)
					{
						sequence.finishedCallback.Invoke ();
					}
				}
			};
			sequence.activeRegistered++;
			if (delegateList != null)
			{
				Delegate[] handlers = delegateList.GetInvocationList();
				foreach (SequenceDelegate callback in handlers)
				{
					try
					{
						Action localStoppedHandler;
						// Counted before Invoke, as the handler may report at once; a handler that
						// throws is uncounted again.
						sequence.activeRegistered++;
						bool canContinue = callback.Invoke (sequence.name, sequenceStarter, localFinishedCallback, out localStoppedHandler);

						if (localStoppedHandler != null)
						{
							sequence.stoppedHandlers += localStoppedHandler;
						}
						if (!canContinue)
						{
							//this SequenceDelegate returns false if we shouldn't call other handlers
							break;
						}
					}
					catch (Exception e)
					{
						Debug.LogError (string.Format("[Sequences] PlaySequence ({0}), Exception caught: {1}\nUnregistering handler...", sequence.name, e.ToString()));
						sequence.activeRegistered--;
						// A handler that throws is removed from the registered list for later
						// plays of this sequence.
						delegateList -= callback;
						sequenceHandlers[sequence.name] = delegateList;
					}
				}
			}
			localFinishedCallback ();
		}
		else
		{
			// With no handler ever registered under this name, the sequence finishes at once.
			if (sequenceFinishedCallback != null)
			{
				sequenceFinishedCallback.Invoke();
			}
			currentSequences.Remove(sequence.name);
		}
	}

	//stops playing a sequence if it is running and calls its finishedCallback
	//return true if the sequence was running and we stopped it
	public static bool StopSequence (string sequenceName)
	{
		// Stop runs before Finish because Finish clears the stop handlers.
		Sequence sequence = null;
		if (currentSequences.TryGetValue(sequenceName, out sequence))
		{
			sequence.Stop();
			sequence.Finish();
			currentSequences.Remove(sequence.name);
			return true;
		}
		else
		{
			Debug.LogWarning ("[Sequences] Could not stop sequence '" + sequenceName + "', since it's not currently active" );
		}
		return false;
	}

	//returns true if the sequence is currently playing
	public static bool IsSequenceActive (string sequenceName)
	{
		return currentSequences.ContainsKey (sequenceName);
	}
}
