/*
 * Tutorial pickup that waits for the tutorial manager and hides itself if tutorials are off, or if
 * its step is shown before it was picked up. On pickup it shows its step's message half a second
 * later.
 */
using UnityEngine;

using System.Collections;

public class TutorialQuestionMark : PlayerPickup {
	public TutorialManager.Step tutorialStep;

	protected virtual IEnumerator Start() {
		while (TutorialManager.instance == null) {
			yield return new WaitForEndOfFrame();
		}
		if (!TutorialManager.instance.enabled) {
			gameObject.SetActive(false);
			yield break;
		}
		TutorialManager.instance.StepShown += delegate(TutorialManager.Step step) {
			if (step == this.tutorialStep && !base.PickedUp) {
				this.enabled = false;
				gameObject.SetActive(false);
			}
		};
	}

	protected override void HandlePickedUp(Player player)
	{
		base.HandlePickedUp (player);
		// Invoke calls the method by name, so renaming ShowStep breaks the call without a compile
		// error.
		Invoke ("ShowStep", 0.5f);
	}

	protected void ShowStep() {
		TutorialManager.instance.ShowTutorialMessage (tutorialStep);
	}
}
