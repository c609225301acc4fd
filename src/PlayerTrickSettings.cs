using UnityEngine;

// Player trick settings
public class PlayerTrickSettings : ScriptableObject {
	
	// -------------------------------------------------------------
	// Generic settings
	// -------------------------------------------------------------

	public bool inputBlocked;																	// Block input

	// -------------------------------------------------------------
	// Speed updates
	// -------------------------------------------------------------

	[Tooltip("The amount of time (tween) it takes to update the players speed")]
	[Space(8.0f)]
	public float preTrickSpeedUpdateTime;														// PreTrick speed tween time
	/// <summary>
	/// Not read by the trick controller, which never applies post-trick speed.
	/// </summary>
	public float postTrickSpeedUpdateTime;														// PostTrick speed tween time

	// -------------------------------------------------------------
	// Fail settings
	// -------------------------------------------------------------

	public int failedScore;																		// The amount of points the player receives when failing this trick

	// -------------------------------------------------------------
	// Input factors
	// -------------------------------------------------------------

	[Header("Input")]
	[Range(0.0f, 2.0f)]
	public float horizontalInputSpeedScale = 1.0f;

	/// <summary>
	/// Copied straight to the player input scales while a trick runs, and the previous values are
	/// restored afterwards.
	/// </summary>
	[Range(0.0f, 2.0f)]
	public float verticalInputSpeedScale = 1.0f;

	// -------------------------------------------------------------
	// Rotation
	// -------------------------------------------------------------

	[Header("Movement")]
	[Range(0.0f, 5.0f)]
	public float gravityScale = 1.0f;							// Set the gravity scale

	/// <summary>
	/// Multiplies the current speed at the start of a trick. For example, 1.5 at a speed of 10 adds
	/// 5 over preTrickSpeedUpdateTime.
	/// </summary>
	[Range(0.0f, 3.0f)]
	public float preTrickSpeedFactor = 1.0f;					// Change the speed to a certain factor

	[Range(0.0f, 3.0f), HideInInspector]
	public float postTrickSpeedFactor = 1.0f;					// Change the speed to a certain factor after the trick is finished

	// -------------------------------------------------------------
	// Collision
	// -------------------------------------------------------------

	[Header("Collision")]
	[Range(0.0f, 5.0f)]
	public float wallbounceSpeedMultiplierScale = 1.0f;			// Set the wallbounce multiplier

	// -------------------------------------------------------------
	// Score
	// -------------------------------------------------------------

	[Header("Score")]
	public int successfulScore = 250;																// The amount of points the player receives when succeeding this trick
}
