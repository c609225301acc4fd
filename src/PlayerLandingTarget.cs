/*
 * Scores a landing by how close it is to this object's centre. A position becomes a 0 to 1
 * closeness, which picks one of the ring scores in equal bands. StartLandAnimation shows the
 * landed visuals, which Awake hid.
 */
using UnityEngine;

public class PlayerLandingTarget : MonoBehaviour {

	public GameObject visualsOnLanded;
	public PlayerLandingTargetVisuals visualsScript;
	public float targetRadius = 10f;
	public int[] ringScores = new int[] { 500, 1000, 1500, 2000, 2500 };

	void Awake() {
		if (visualsOnLanded) {
			visualsOnLanded.SetActive (false);
		}
	}

	public float CalculatePercentage(Vector3 position) {
		float dist = Vector3.Distance (position, transform.position);
		// Gives 1 at the centre and 0 at half of targetRadius or beyond; e.g. radius 10 and
		// distance 2 give 1 - 2/5 = 0.6.
		float percentage = 1f - (dist / (targetRadius * 0.5f));
		return Mathf.Clamp01 (percentage);
	}

	public int CalculateScore(Vector3 position) {
		return CalculateScore (CalculatePercentage(position));
	}

	public int CalculateScore(float percentage) {
		percentage = Mathf.Clamp01 (percentage);
		float div = 1f / ringScores.Length;

		// Each ring covers an equal band; with five scores the band is 0.2, so 0.5 gives
		// floor(2.5) = 2, which is 1500. A value of 1.0 gives 5, which is clamped to the last
		// index, 2500.
		return ringScores [Mathf.Min (Mathf.FloorToInt (percentage / div), ringScores.Length - 1)];
	}

	public void StartLandAnimation() {
		if (visualsOnLanded) {
			visualsOnLanded.SetActive (true);
		}
		if (visualsScript) {
			visualsScript.StartLandingAnimation ();
		}
	}
}
