/*
 * Once started, loops forever over the explosion objects, restarting each in turn: it turns one
 * off, turns it on again a frame later, and waits 0.2 seconds before the next.
 */
using UnityEngine;
using System.Collections;

public class PlayerLandingTargetVisuals : MonoBehaviour {

	public GameObject[] explosions;

	public void StartLandingAnimation() {
		// Hides every explosion before the loop begins; a second call starts another coroutine
		// alongside any that is already running.
		for (int i = 0; i < explosions.Length; i++) {
			explosions[i].SetActive (false);
		}

		StartCoroutine (LandingAnimation ());
	}

	IEnumerator LandingAnimation() {
		while (true) {
			for (int i = 0; i < explosions.Length; i++) {
				explosions[i].SetActive (false);
				yield return new WaitForEndOfFrame ();
				explosions[i].SetActive (true);
				yield return new WaitForSeconds (0.2f);
			}
		}
	}
}
