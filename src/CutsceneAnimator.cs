/*
 * Plays a cutscene's camera animation and reports when it has finished.
 */
using System;
using System.Collections;
using UnityEngine;

public class CutsceneAnimator : MonoBehaviour
{
	public static CutsceneAnimator instance { get; private set; }

    public Animation cameraAnimation;

	private void Awake()
	{
		// CutsceneManager waits until this instance is set before it starts the animation.
		CutsceneAnimator.instance = this;
		this.cameraAnimation.Play();
	}

	public virtual void PlayAnimation(Action finished)
	{
		base.StartCoroutine(this.RunAnimation(finished));
	}

	protected virtual IEnumerator RunAnimation(Action finished)
	{
		this.cameraAnimation.Play();
		// The extra second holds the last frame before the callback fires.
		yield return new WaitForSeconds(this.cameraAnimation.clip.length + 1f);
		if (finished != null)
		{
			finished();
		}
	}
}
