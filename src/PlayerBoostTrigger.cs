/*
 * When the player enters this trigger, it plays the boost sound and starts a timed speed boost on
 * the player. It can then switch off itself and its first child collider.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerBoostTrigger : PlayerTrigger
{
	public bool disableOnTriggered;
	
	public float duration = 1.0f;

	/// <summary>
	/// FormerlySerializedAs keeps values that scenes saved under the old field name.
	/// </summary>
	[Range(0, 3f), FormerlySerializedAs("multiplierFactor")]
	public float speedMultiplierFactor = 1;

	protected override void PlayerTriggerEnter(Player player)
	{
		AudioManager.PlaySFX(Clips.SFX.InteractableBoostRing);
		player.Boost.StartBoost(duration, speedMultiplierFactor);

		if (disableOnTriggered)
		{
			Disable();
		}
	}

	public virtual void Disable()
	{
		// Returns early once disabled, so repeated calls have no further effect.
		if (!enabled)
		{
			return;
		}
		enabled = false;
		// disable the collider
		GetComponentInChildren<Collider>().enabled = false;
	}
}
