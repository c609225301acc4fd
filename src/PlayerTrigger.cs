/*
 * Base class for player trigger zones. On entering or leaving a collider tagged Player, it updates
 * InsideTrigger and the Player found among that collider's parents, then calls virtual hooks for
 * subclasses to override.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlayerTrigger : MonoBehaviour {

	public bool InsideTrigger { get; protected set; }
	public Player CurrentPlayer { get; protected set; }

	protected virtual void Reset() {
		// Reset runs when the component is added or reset in the editor, and marks the first
		// collider on this object or its children as a trigger.
		GetComponentInChildren<Collider>().isTrigger = true;
	}

	protected virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("Player")) {
			InsideTrigger = true;
			CurrentPlayer = other.GetComponentInParent<Player>();
			PlayerTriggerEnter (CurrentPlayer);
		}
	}

	protected virtual void OnTriggerExit(Collider other) {
		if (other.gameObject.CompareTag("Player")) {
			InsideTrigger = false;
			// The exit hook runs before CurrentPlayer is cleared, so subclasses can still read it
			// while handling the exit.
			PlayerTriggerExit (other.GetComponentInParent<Player>());
			CurrentPlayer = null;
		}
	}

	protected virtual void PlayerTriggerEnter(Player player) {}
	protected virtual void PlayerTriggerExit(Player player) {}
}
