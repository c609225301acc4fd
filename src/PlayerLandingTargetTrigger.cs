/*
 * Starts a landing when a Player tracked inside this trigger is slow enough or tilted far enough
 * from upright. Entering the trigger and each Update check the player, and once either test passes
 * the component disables itself, stops the player's animations and raises its gravity.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlayerLandingTargetTrigger : MonoBehaviour {

	protected Player player;

	[Range(0f, 2f)]
	public float playerSpeedPercentageThreshold = 0.5f;

	[Range(0f, 1f)]
	[Tooltip("The lower the dot the faster the landing will be triggered (1 = player looks straight up, 0 and lower = player flies parallel to the ground or looks towards the ground")]
	public float playerRotationDotThreshold = 0.5f;

	void Reset() {

		GetComponent<Collider>().isTrigger = true;
	}

	public void OnTriggerEnter(Collider other) {
		
		// Searches parents so a child collider of the flier counts; other colliders give null and
		// leave the tracked player as it is.
		Player entered = other.GetComponentInParent<Player>();
		if (entered)
			player = entered;

		CheckPlayerSpeed();
	}

	public void OnTriggerExit(Collider other) {

		// Only the tracked player leaving clears it.
		if (other.GetComponentInParent<Player>() == player)
			player = null;
	}

	protected void Update() {

		CheckPlayerSpeed();
	}

	void CheckPlayerSpeed() {

		if (!player) return;

		bool doAction = player.Transform.CurrentSpeedPercentage <= playerSpeedPercentageThreshold;

		if (!doAction) {

			// An upright player gives 0, so with a threshold of 0.5 this test passes once the
			// player's up axis is 60 degrees or more from world up.
			float dot = 1f - Vector3.Dot(player.cachedTransform.up, Vector3.up);

			doAction = dot >= playerRotationDotThreshold;
		}	
		
		if (doAction) {

			// Stops Update, so the landing runs only once.
			enabled = false;

			// Stop player's animations
			player.Animations.enabled = false;

			player.Transform.GravityScale *= 1.5f;
			player.Transform.UpdateSpeed(-player.Transform.CurrentSpeed, .5f, 0f);
		}
	}
}
