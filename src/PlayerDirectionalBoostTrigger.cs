/*
 * Boost trigger that fires only when the player is heading along the chosen local axis of the
 * trigger. When it fires, it can snap the player to the trigger's position and turn the player's
 * forward onto that axis, then runs the base boost and blocks controls and speed for
 * overrulePlayerControls seconds. The entry sound plays even when the direction check fails.
 */
using UnityEngine;

public class PlayerDirectionalBoostTrigger : PlayerBoostTrigger {

	public enum Axis { X, Y, Z }

	[Header("Directional")]
	public Axis directionalAxis = Axis.Z;
	public bool overridePlayerPosition = true;
	public bool overridePlayerRotation = true;

	[Tooltip("Note: make sure the player can't hit anything during this time, since it's not cancelled for now")]
	public float overrulePlayerControls = 0.5f;

	protected override void PlayerTriggerEnter (Player player) {
		AudioManager.PlaySFX (Clips.SFX.InteractableBoostDirectional);

		Vector3 axisVector = transform.forward;
		if (directionalAxis == Axis.X) {
			axisVector = transform.right;
		} else if (directionalAxis == Axis.Y) {
			axisVector = transform.up;
		}

		// A positive dot means less than 90 degrees between the player's forward and the axis; a
		// player heading the other way gets no boost.
		float dot = Vector3.Dot (player.cachedTransform.forward, axisVector);
		if (dot > 0f) {
			if (overridePlayerPosition) {
				player.cachedTransform.position = transform.position;
			}

			if (overridePlayerRotation) {
				Vector3 localRotateAxis = Vector3.zero;

				// A +90 turn about local Y moves forward onto local right (X); a -90 turn about
				// local X moves forward onto local up (Y). Z needs no turn.
				if (directionalAxis == Axis.X) {
					localRotateAxis.y = 90f;
				} else if (directionalAxis == Axis.Y) {
					localRotateAxis.x = -90;
				}

				player.cachedTransform.rotation = transform.rotation;
				player.cachedTransform.Rotate(localRotateAxis, Space.Self);
			}
				
			// player looks in the right direction, call base behaviour
			base.PlayerTriggerEnter (player);
			player.BlockControlsAndSpeed (overrulePlayerControls);
		}
	}
}
