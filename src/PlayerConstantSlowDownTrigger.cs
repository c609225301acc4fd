/*
 * Trigger zone that stops any active boost when the player enters and, while the player stays
 * inside, lowers speed by slowDownSpeed units per second.
 */
using UnityEngine;

public class PlayerConstantSlowDownTrigger : PlayerTrigger {

	public float slowDownSpeed = 5f;

	protected override void PlayerTriggerEnter (Player player) {
		base.PlayerTriggerEnter(player);

		if (player.Boost.InBoost) {
			player.Boost.StopBoost ();
		}
	}

	protected virtual void Update() {
		if (InsideTrigger) {
			float slowDownThisUpdate = slowDownSpeed * Time.deltaTime;
			// Subtracts only when the speed is above the step, so speed never goes below zero;
			// e.g. at 5 per second and 0.02 s, the step is 0.1, so a speed of 0.08 is left
			// unchanged.
			if (CurrentPlayer.Transform.CurrentSpeed > slowDownThisUpdate) {
				CurrentPlayer.Transform.CurrentSpeed -= slowDownThisUpdate;
			}
		}
	}
}
