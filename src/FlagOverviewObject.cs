/*
 * Registers each instance in a shared static list for its lifetime. At Start it disables the
 * attached camera and, when tweening is on, hides the target. A later StartAnimation call shows
 * the target again at zero scale and grows it back to its original scale with iTween after
 * tweenDelay. Through Invoke, the unlock sound plays at that same delay, so sound and growth begin
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlagOverviewObject : MonoBehaviour {

	public Transform cameraTransform;
	public Transform targetObject;
	public float cameraShowTime = 5f;


	[Header("Tween")]
	public bool doTween = true;
	public float tweenDelay = 1.5f;
	public float tweenTime = 1f;
	public iTween.EaseType tweenEase = iTween.EaseType.easeOutBack;

	/// <summary>
	/// Filled in Start and emptied in OnDestroy, so it holds only objects that have started and
	/// still exist.
	/// </summary>
	public static List<FlagOverviewObject> Instances = new List<FlagOverviewObject>();

	void Start() {
		Instances.Add (this);

		if (cameraTransform) {
			Camera cam = cameraTransform.GetComponent<Camera> ();

			if (cam) {
				cam.enabled = false;
			}
		}

		if (targetObject && doTween) {
			targetObject.gameObject.SetActive (false);
		}
	}

	void OnDestroy() {
		Instances.Remove (this);
	}

	public void StartAnimation() {
		if (targetObject && doTween) {
			Invoke ("PlayAudioSFX", tweenDelay);

			// Read before zeroing, so the tween returns the object to the scale it had when the
			// animation started.
			Vector3 originalTargetScale = targetObject.localScale;
			targetObject.localScale = Vector3.zero;
			targetObject.gameObject.SetActive (true);

			iTween.ScaleTo (targetObject.gameObject, iTween.Hash(
				"time", tweenTime,
				"delay", tweenDelay,
				"easetype", tweenEase,
				"scale", originalTargetScale));
		}
	}

	public void PlayAudioSFX() {
		AudioManager.PlaySFX (Clips.SFX.UnlockCoins);
	}
}
