using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs child animators all at once or one after another. In AnimateUntilClaimed mode iteration
/// stops at the first child that claims the panel.
/// </summary>
public class PanelAnimatorGroup : IPanelAnimator {

	public enum AnimationType { AnimateAll = 0, AnimateUntilClaimed = 1 }
	public enum QueueType { Simultaneously, Queued }

	public AnimationType animationType;
	public QueueType queueType;
	public IPanelAnimator[] animators;

	//PRIVATE//
	private string gameObjectName;
	/// <summary>
	/// The running animations. Key is the panel while value is the coroutine that is animating the panel.
	/// </summary>
	private Dictionary<IPanel, Coroutine> runningAnimations;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake () {

		// The original name is cached so the editor-only status suffixes replace each other
		// instead of piling up.
		gameObjectName = gameObject.name;
		runningAnimations = new Dictionary<IPanel, Coroutine>();
	}


	/// <summary>
	/// Animate this instance. Returns true if the animator claim to control the panel.
	/// </summary>
	/// <param name="panel">The panel to animate.</param>
	/// <param name="onFinish">On finish.</param>
	public override bool Animate (IPanel panel, PanelAnimatorDelegate onFinish) {
		
		if (Application.isEditor)	gameObject.name = gameObjectName + " [Animating]";

		// With no children it behaves like the base animator: it finishes at once and claims the
		// panel if enabled.
		if (animators != null && animators.Length > 0)
			return Process(panel, onFinish);

		return base.Animate(panel, onFinish);
	}


	/// <summary>
	/// Process the specified panel using the behaviour depending 
	/// on the animationType and the queueType.
	/// </summary>
	/// <param name="panel">The panel to animate.</param>
	/// <param name="onFinish">On finish.</param>
	private bool Process (IPanel panel, PanelAnimatorDelegate onFinish) {

		bool claimed = false;

		//ANIMATION TYPE
		switch (animationType) {

		// This pass calls only Claim, not Animate, so the return value is known before the
		// coroutines start. AnimateAll leaves claimed false.
		case AnimationType.AnimateUntilClaimed:

			foreach (IPanelAnimator anim in animators) {

				if (anim == null || !anim.enabled) continue;

				//if some animators claim the panel, break the loop when claimed
				bool animatorClaimed = anim.Claim();

				if (animatorClaimed) claimed = true;

				if (!ShouldContinue(claimed))
					break;
			}

			break;
		}


		//QUEUE TYPE
		RegisterPanel(panel);
		switch (queueType) {

		case QueueType.Simultaneously:
			
			// Indexer assignment, so an entry already held for the same panel is overwritten
			// instead of throwing.
			runningAnimations[panel] = StartCoroutine(RunProcessSimultaneously(panel, onFinish));

			break;

		case QueueType.Queued:

			runningAnimations[panel] = StartCoroutine(RunProcessQueued(panel, onFinish));
			
			break;
		}

		return claimed;
	}


	/// <summary>
	/// Process the specified panel every animator at the same time.
	/// </summary>
	/// <param name="panel">The panel to animate.</param>
	/// <param name="onFinish">On finish.</param>
	IEnumerator RunProcessSimultaneously (IPanel panel, PanelAnimatorDelegate onFinish) {

		// Counts children still running. It goes up before each Animate call, so a child that
		// finishes synchronously brings it back to zero, not below.
		int runningAnimators = 0;
		PanelAnimatorDelegate onAnimatorFinished = delegate(IPanelAnimator a, IPanel p) {

			runningAnimators--;

			if (Application.isEditor) gameObject.name = gameObjectName + " [Animating " + runningAnimators + "]";
		};
		
		foreach (IPanelAnimator anim in animators) {

			if (anim == null || !anim.enabled) continue;

			runningAnimators++;
			
			if (Application.isEditor) gameObject.name = gameObjectName + " [Animating " + runningAnimators + "]";

			bool claimed = anim.Animate(panel, onAnimatorFinished);

			if (!ShouldContinue(claimed))
				break;
		}


		// Waits one frame at a time until every started child has reported back.
		while (runningAnimators > 0)
			yield return null;


		Finished(panel, onFinish);
	}
	

	/// <summary>
	/// Process the specified panel with one animator after another.
	/// </summary>
	/// <param name="panel">The panel to animate.</param>
	/// <param name="onFinish">On finish.</param>
	IEnumerator RunProcessQueued (IPanel panel, PanelAnimatorDelegate onFinish) {

		// Reset before each child. The loop below yields until that child's callback sets it.
		bool animatorFinished = false;
		PanelAnimatorDelegate onAnimatorFinished = delegate(IPanelAnimator a, IPanel p) {

			animatorFinished = true;
		};

		foreach (IPanelAnimator anim in animators) {

			if (anim == null || !anim.enabled) continue;

			if (Application.isEditor) gameObject.name = gameObjectName + " [Animating " + anim.gameObject.name + "]";

			animatorFinished = false;

			bool claimed = anim.Animate(panel, onAnimatorFinished);

			while (!animatorFinished)
				yield return null;

			// The claim is checked after the child has finished, so the claiming animator still
			// plays in full.
			if (!ShouldContinue(claimed))
				break;
		}


		Finished(panel, onFinish);
	}


	/// <summary>
	/// Determines whether to continue the animator iteration.
	/// </summary>
	/// <returns><c>true</c> if animation continues; otherwise, <c>false</c>.</returns>
	/// <param name="claimed">If set to <c>true</c> claimed.</param>
	private bool ShouldContinue (bool claimed) {

		// AnimateAll never stops early.
		switch (animationType) {

		case AnimationType.AnimateUntilClaimed:

			if (claimed) return false;
			break;
		}

		return true;
	}


	/// <summary>
	/// Registers the panel.
	/// </summary>
	/// <param name="panel">Panel.</param>
	void RegisterPanel (IPanel panel) {

		//stop animation
		if (runningAnimations.ContainsKey(panel))
			StopCoroutine(runningAnimations[panel]);
		else
			runningAnimations.Add(panel, null);
	}


	/// <summary>
	/// Finished the specified panel.
	/// </summary>
	/// <param name="panel">The panel that has been animated.</param>
	/// <param name="onFinish">On finish.</param>
	void Finished (IPanel panel, PanelAnimatorDelegate onFinish) {

		// The entry is removed before onFinish runs, so a callback that animates the same panel
		// again starts with a fresh entry.
		if (Application.isEditor) gameObject.name = gameObjectName + " [Finished]";

		//remove panel from animation dictionary
		runningAnimations.Remove(panel);


		if (onFinish != null)
			onFinish(this, panel);
	}
}
