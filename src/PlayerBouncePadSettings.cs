/*
 * Asset holding tuning values for the three bounce pad modes (fixed, reflect and sphere) plus
 * shared timing. Each mode's fields are grouped in a nested serializable class, so the inspector
 * shows them as separate groups. Reflect and sphere share the dynamic speed factors by inheriting
 * from DynamicDirection.
 */
using System;
using UnityEngine;

public class PlayerBouncePadSettings : ScriptableObject
{
	[System.Serializable]
	public class FixedDirection
	{
		/// <summary>
		/// Range limits only the inspector slider; code can still assign values outside 0 to 3.
		/// </summary>
		[Range(0f, 3f)]
		public float speedCapFactor = 1f;
		[Tooltip("Note: make sure the player can't hit anything during this time, since it's not cancelled for now")]
		public float overrulePlayerControls = 0.5f;
		public bool overridePlayerPosition = true;
	}
	
	[System.Serializable]
	public class DynamicDirection
	{
		[Range(-1, 1)]
		[Tooltip("The lower the decay the more perfect the reflection will be. If the decay becomes negative, the more the reflect normal is preferred as outcome.")]
		public float reflectionDirectionDecay;
		[Range(0f, 3f)]
		public float speedMultiplierFactor = 1f;
		[Range(0f, 3f)]
		[Tooltip("The minimum amount of speed the user will have when leaving the bounce pad. The multiplier can make the speed go higher than this factor.")]
		public float minimumSpeedCapFactor = 1f;
		[Range(0f, 5f)]
		[Tooltip("The maximum amount of speed the user may have when leaving the bounce pad. If the incoming speed is higher, it will stay the same.")]
		public float maximumSpeedCapFactor = 2f;
	}

	/// <summary>
	/// Adds the threshold that decides when the collision normal is used in place of the pad
	/// normal; SphereDirection adds no fields of its own.
	/// </summary>
	[System.Serializable]
	public class ReflectDirection : DynamicDirection
	{
		[Range(0f, 1f)]
		[Tooltip("The dot threshold used to determine whether the collision normal should be used to bounce the player instead of the normal of the pad itself. The lower the value the less often this is triggered.")]
		public float useCollisionNormalDotThreshold = 0.25f;
	}

	[System.Serializable]
	public class SphereDirection : DynamicDirection
	{
		
	}

	[Tooltip("Amount of time that should have passed before the pad will bounce the player again (trigger).\r\nDon't set this value to zero, because this could cause multiple bounces in succession when the players speed is too low.")]
	public float triggerInterval = 0.2f;
	public float speedUpdateTime = 0.5f;
	/// <summary>
	/// Created inline so that a new asset starts with default values for every mode.
	/// </summary>
	public FixedDirection fixedDirection = new FixedDirection();
	public ReflectDirection reflectDirection = new ReflectDirection();
	public SphereDirection sphereDirection = new SphereDirection();
}
