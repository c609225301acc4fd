/*
 * Switches the fisheye and depth-of-field image effects on for non-mobile platforms and off on
 * mobile during player setup; Update then scales the fisheye strength by how far the player's
 * speed exceeds the scaled speed cap, but only while doUpdate is set and the transform controller
 * is enabled.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PlayerVisualController : MonoBehaviour, IPlayerController {
	#region Editor variables
	[Header("Effects")]
	public DepthOfField depthOfField;
	public Fisheye fishEye;
	#endregion

	#region Variables
	private bool doUpdate;
	#endregion

	#region Interface
	public void PlayerAwake() {
		if (!Application.isMobilePlatform) {
			doUpdate = false;

			fishEye.enabled = true;
			depthOfField.enabled = true;
		} else {
			// Disable on Mobile
			fishEye.enabled = false;
			depthOfField.enabled = false;

			doUpdate = false;
		}
	}

	public void PlayerStart() {
		// Player start
	}

	public Player Player { get; set; }
	#endregion

	// Handle any speed based changes
	void Update () {
		if (!doUpdate) {
			return;
		}
		
		if (!Player.Transform.enabled) {
			return;
		}

		if (!Application.isMobilePlatform) {
			if (Player.Transform.CurrentSpeedPercentage > 1.0f) {
				fishEye.enabled = true;
				// Strength grows by 0.15 for each full cap exceeded, so at 200% of the cap it is
				// 0.15, and it stays at 0.3 from 300% upward.
				fishEye.strengthX = Mathf.Clamp((Player.Transform.CurrentSpeedPercentage - 1.0f) * 0.15f, 0.0f, 0.3f);
				fishEye.strengthY = Mathf.Clamp((Player.Transform.CurrentSpeedPercentage - 1.0f) * 0.15f, 0.0f, 0.3f);
			} else {
				fishEye.enabled = false;
			}
		}
	}
}
