/*
 * Swings the object about its local z axis forever, alternating random targets near each end of
 * the minZ to maxZ range.
 */
using UnityEngine;
using System.Collections;

public class CraneMovement : MonoBehaviour {
	
	public float maxZ;
	public float minZ;

	public float minWait;
	public float maxWait;

	public float timePerDegree;

	// Use this for initialization
	void Start () {
		StartCoroutine(CraneAnimation());
	}

	private IEnumerator CraneAnimation() {
		float time = 1;
		bool going = false;
		
		while(true) {

			float gotoZ;

			if(!going) {
				// Upper quarter of the range; minZ 0 and maxZ 40 give 30 to 40.
				gotoZ = Random.Range(maxZ-(maxZ-minZ)*0.25f, maxZ);
			}
			else {
				gotoZ = Random.Range(minZ, minZ+(maxZ-minZ)*0.25f);
			}

			// Swing duration scales with the angle still to cover.
			time = Mathf.Abs(transform.eulerAngles.z-gotoZ) * timePerDegree;

			going = !going;
			
			iTween.RotateTo(gameObject, iTween.Hash("z", gotoZ, "time", time, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));

			// Waits out the tween, then a random pause.
			yield return new WaitForSeconds( time + Random.Range(minWait, maxWait));

		}
		
	}
	
}
