/*
 * Shows the hand and foot trails only while the player is boosting. PlayerStart attaches each
 * assigned trail to the matching limb of the character and subscribes to the boost start and end
 * events. It then hides every trail until the first boost. Unassigned trails are skipped
 * everywhere.
 */
using UnityEngine;

public class PlayerBoostVisualsController : MonoBehaviour, IPlayerController 
{
	#region public members
	public TrailRenderer leftHandTrail;
	public TrailRenderer rightHandTrail;

	public TrailRenderer leftFootTrail;
	public TrailRenderer rightFootTrail;
	#endregion

	#region protected members
	/// <summary>
	/// Builds a new array on each read, so it reflects the current fields, nulls included.
	/// </summary>
	protected TrailRenderer[] Trails
	{
		get 
		{
			return new TrailRenderer[] { leftHandTrail,
										 rightHandTrail,
										 leftFootTrail,
										 rightFootTrail
			};
		}
	}
	#endregion

	#region IPlayerController implementation
	public Player Player
	{
		get;
		set;
	}

	public virtual void PlayerAwake()
	{
	}

	public virtual void PlayerStart()
	{
		if (leftHandTrail)
			Reparent(leftHandTrail.transform, Player.Character.LeftHand);
		if (rightHandTrail)
			Reparent(rightHandTrail.transform, Player.Character.RightHand);
		
		if (leftFootTrail)
			Reparent(leftFootTrail.transform, Player.Character.LeftFoot);
		if (rightFootTrail)
			Reparent(rightFootTrail.transform, Player.Character.RightFoot);

		Player.Boost.BoostStarted += HandleBoostStarted;
		Player.Boost.BoostEnded += HandleBoostEnded;

		// Called with null to hide all trails before any boost has started.
		HandleBoostEnded(null);
	}
	#endregion

	#region private members
	private void Reparent(Transform effect, Transform parent)
	{
		// Parents the trail without keeping its world position, then zeroes its local offset and
		// rotation so it sits exactly on the limb.
		effect.SetParent(parent, false);
		effect.localPosition = Vector3.zero;
		effect.localEulerAngles = Vector3.zero;
	}

	private void HandleBoostStarted(PlayerBoostController booster)
	{
		foreach (TrailRenderer trail in Trails)
		{
			if (trail)
			{
				trail.enabled = true;
			}
		}
	}

	private void HandleBoostEnded(PlayerBoostController booster)
	{
		foreach (TrailRenderer trail in Trails)
		{
			if (trail)
			{
				trail.enabled = false;
			}
		}
	}
	#endregion
}
