/*
 * Spins each twirl plane around its local forward axis every frame by twirlSpeed degrees per
 * second, so the speed does not depend on frame rate.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerPickup))]
public class PlayerBoostTriggerVisuals : MonoBehaviour {
	public Transform[] twirlPlanes;
	public float twirlSpeed;


	void Update() {
		for (int i = 0; i < twirlPlanes.Length; i++) {
			twirlPlanes[i].Rotate (Vector3.forward, twirlSpeed * Time.deltaTime);
		}
	}
}
