using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;

/// <summary>
/// Moves the player by writing the transform each frame in Update, then mirrors it onto the
/// rigidbody. Pitch sets speed, and four hidden helper transforms measure pitch against the up and
/// down limits.
/// </summary>
public class PlayerTransformController : MonoBehaviour, IPlayerController {
	#region Variables

	// -------------------------------------------------------------
	// Generic
	// -------------------------------------------------------------

	public float rotationNeutralAngle;

	// Rotation helpers
	private RotationHelpers helpers;

	// Initial rotation deltas between the helpers
	private float initialRotationDeltaTotal;
	private float initialRotationDeltaDownwards;
	private float initialRotationDeltaUpwards;

	// Current rotation deltas between the vertical helper and the max helpers
	private float currentRotationDeltaUpwards;
	private float currentRotationDeltaDownwards;

	// -------------------------------------------------------------
	// Altitude
	// -------------------------------------------------------------

	[Header("Altitude")]
	[Tooltip("The raycast origin point is the position with the lowest Y of this transform and the extra transforms")]
	public Transform[] altitudeRaycastTransforms;
	[Header("Extra Colliding Info")]

	private RaycastHit groundHit;

	// The current altitude above the ground
	protected float currentAltitude;

	// CACHE (don't rely on these variables to be up to date, update them before using)
	private Transform cachedTransform;

	// The last known position and rotation
	private Vector3 currentPlayerPosition;
	private Vector3 currentPlayerEulerAngles;

	// -------------------------------------------------------------
	// Input
	// -------------------------------------------------------------

	[Header("Input")]
	public float horizontalInputSpeed = 10.0f;
	public float verticalInputSpeed = 10.0f;

	// Input type
	[Space(8.0f)]
	public RotationInputTypes rotationInputType;
	public enum RotationInputTypes { Smooth, Direct };

	// Delta: The time elapsed since last update
	private float deltaTime;

	// -------------------------------------------------------------
	// Movement
	// -------------------------------------------------------------

	[Space(8.0f)]
	public float normalGravity = 1.0f;
	public float gravityUpdateSpeed = 1.0f;
	[Range(0.0f, 1.0f)]
	[Tooltip("Gravity is adjusted by the speed of the player. The higher the speed the lower the gravity.")]
	public float minimalGravityFactor = 0.1f;

	// -------------------------------------------------------------
	// Rotation
	// -------------------------------------------------------------

	[Header("Rotation")]
	public float maxRotationUpAngle = -45.0f;
	public float maxRotationDownAngle = 85.0f;

	// Speed caps
	[Space(8.0f), FormerlySerializedAs("flySpeedCap")]
	public float speedCap = 10.0f;
	[FormerlySerializedAs("accumulatedFlySpeedCap")]
	public float accumulatedSpeedCap = 15.0f;

	// Current speeds
	private float currentSpeed;
	private float currentAccumulatedSpeed;

	// -------------------------------------------------------------
	// Speed Deltas
	// -------------------------------------------------------------

	[Header("Rotation Speed Delta")]
	public float rotatedUpwardsSpeedDelta = -1.0f;		// Delta when the body is rotated upwards
	public float rotatedNeutralSpeedDelta = 0.5f;		// Delta when the body is rotated normally
	public float rotatedDownwardsSpeedDelta = 2.0f;	    // Delta when the body is rotated downwards

	// -------------------------------------------------------------
	// Speed cap succeeded delta
	// -------------------------------------------------------------

	// When the player successfully reaches the accumulated speed cap, the speed is decreased by this delta
	[Space(8)]
	public float speedCapSucceededDelta = -2.0f;

	// -------------------------------------------------------------
	// Raycast
	// -------------------------------------------------------------

	public LayerMask altitudeRaycastMask = 1 << 0;							// The layermask to check collisions against
	public float altitudeRaycastLength = 100.0f;                            // The length of the raycast

	// -------------------------------------------------------------
	// Return to normal rotation
	// -------------------------------------------------------------

	public float resetToNeutralRotationSpeed = 1.0f;                        // The speed at which the player returns to the normal rotation
	public float resetZAxisRotationSpeed = 1.0f;                            // The speed at which the player returns the z axis rotation
	
	#endregion
	
	#region Interface
	public Player Player { get; set; }

	// Gravity enabled
	public bool GravityEnabled { get; set; }

	// Gravity Scale
	public float GravityScale { get; set; }

	// Gravity
	public float Gravity { get; set; }

	// Return to normal enabled
	public bool ResetToNeutralEnabled { get; set; }

	// Freeze speed
	public bool SpeedLocked { get; set; }

	// Calculate the altitude
	public bool AltitudeCalculationEnabled { get; set; }

	// Enable linecasting movement
	public bool MovementExtraLineCastEnabled { get; set; }

	// The position of this controllers game object
	public Vector3 Position {
		get {
			return cachedTransform.position;
		}
	}
	
	// The rotation of this controllers game object
	public Quaternion Rotation {
		get {
			return cachedTransform.rotation;
		}
	}
	#endregion

	#region Monobehaviour

	public virtual void PlayerAwake() {
		// Cache transform
		cachedTransform = transform;

		// Set defaults
		GravityEnabled	 = true;
		ResetToNeutralEnabled = true;
		SpeedLocked	 	 = false;
		GravityScale	 = 1.0f;
		Gravity 		 = normalGravity;
		AltitudeCalculationEnabled = true;
		MovementExtraLineCastEnabled = true;

		// Create the rotation helpers
		SetupHelpers();

		// Calculate rotation deltas
		CalculateDeltaRotations();
	}

	// Called when the player manager has finished initialiying
	public virtual void PlayerStart() {
		// Subscribe to the external collision exit event to reset the angular velocity
		this.Player.Collision.CollisionExit += HandlePlayerCollisionExit;
	}

	// Create the rotation helpers (2 horizontal and 2 vertical helpers)
	private void SetupHelpers() {
		helpers = new RotationHelpers();

		helpers.horizontal = CreateHelper("_horizontal");
		helpers.vertical = CreateHelper("_vertical");
		helpers.maxUpwards = CreateHelper("_upwards");
		helpers.maxDownwards = CreateHelper("_downwards");

		// Apply the correct rotation angles to the helpers
		helpers.horizontal.Rotate(Vector3.right * rotationNeutralAngle);
		helpers.maxUpwards.Rotate(Vector3.right * maxRotationUpAngle);
		helpers.maxDownwards.Rotate(Vector3.right * maxRotationDownAngle);
	}

	protected virtual Transform CreateHelper(string name) {
		GameObject go = new GameObject(name) { hideFlags = HideFlags.HideInHierarchy };
		return go.transform;
	}

	// Calculate initial rotation deltas
	private void CalculateDeltaRotations() {
		// Angles from the neutral helper to each limit. These divide the current deltas in
		// CalculateSpeeds, so a limit equal to rotationNeutralAngle gives a zero divisor.
		initialRotationDeltaUpwards = Quaternion.Angle(helpers.horizontal.rotation, helpers.maxUpwards.rotation);
		initialRotationDeltaDownwards = Quaternion.Angle(helpers.horizontal.rotation, helpers.maxDownwards.rotation);
		// Sum of both limit angles measured from identity, so with -45 and 85 it is 130. Smooth
		// input uses it as the bound past which pitching further is undone.
		initialRotationDeltaTotal = Quaternion.Angle(Quaternion.identity, helpers.maxUpwards.rotation) + Quaternion.Angle(Quaternion.identity, helpers.maxDownwards.rotation);
	}
	#endregion

	#region MonoBehaviour
	protected virtual void Update() {
		UpdateTransform(Time.deltaTime);
	}

	public virtual void UpdateTransform(float deltaTime) {
		this.deltaTime = deltaTime;

		// Runs first so that rotations or moves made by other scripts since the last frame are
		// carried over to the helpers and the rigidbody before new input is applied.
		CheckExternalTransformChanges();
		// While colliding, the rigidbody's position replaces the transform's, so physics pushback
		// wins over this frame's movement.
		CheckCollisions();

		// Process the rotations, movement and calculations
		ProcessHorizontalRotation();
		ProcessVerticalRotation();
		// Speed is computed after rotation because it reads the deltas that the rotation steps
		// just stored.
		CalculateSpeeds();
		ProcessMovement();
		CalculateAltitude();

		// Remember the current position and rotation
		currentPlayerPosition = cachedTransform.position;
		currentPlayerEulerAngles = cachedTransform.eulerAngles;
	}

	protected virtual void FixedUpdate() {
		ProcessRigidBodyMovement();
	}
	#endregion

	#region Helpers
	protected virtual void CheckExternalTransformChanges() {
		// Add the delta between the external Euler angles and the currently known Euler angles if they're different
		Vector3 playerEulerAngles = cachedTransform.eulerAngles;
		if (playerEulerAngles != currentPlayerEulerAngles) {
			// Euler differences can wrap, for example 359 to 1 gives -358. Rotating by that amount
			// around the Y axis ends up at the same heading.
			HandleRotationChanges(playerEulerAngles - currentPlayerEulerAngles);
		}

		// Move to the external position if they're different
		Vector3 position = cachedTransform.position;
		if (position != currentPlayerPosition) {
			Player.cachedRigidbody.MovePosition(position);
		}
	}

	// Reset the angular velocity when leaving a collision
	protected virtual void HandlePlayerCollisionExit(Collision collision) {
		if (!Player.Collision.IsColliding) {
			Player.cachedRigidbody.angularVelocity = Vector3.zero;
		}
	}

	// Update rotation direction helpers
	protected virtual void HandleRotationChanges(Vector3 delta) {
		// Y axis changed?
		if (delta.y != 0.0f) {
			// Yaw is applied in world space to all four helpers so their pitch angles keep
			// matching the player's heading.
			helpers.maxUpwards.Rotate(Vector3.up, delta.y, Space.World);
			helpers.maxDownwards.Rotate(Vector3.up, delta.y, Space.World);
			helpers.vertical.Rotate(Vector3.up, delta.y, Space.World);
			helpers.horizontal.Rotate(Vector3.up, delta.y, Space.World);
		}

		// X axis changed?
		if (delta.x != 0.0f) {
			// Only the vertical helper follows external pitch. The neutral and limit helpers stay
			// fixed in pitch.
			helpers.vertical.Rotate(helpers.vertical.right, delta.x, Space.World);
		}
	}

	// Process rotation around the Y axis
	protected virtual void ProcessHorizontalRotation() {
		float deltaYaw = Player.Input.Horizontal * (horizontalInputSpeed * Player.Settings.horizontalInputSpeedFactor) * deltaTime;

		// Rotate the main transform
		cachedTransform.Rotate(Vector3.up, deltaYaw, Space.World);
		// But also, rotate the helpers
		helpers.horizontal.Rotate(Vector3.up, deltaYaw, Space.World);
		helpers.vertical.Rotate(Vector3.up, deltaYaw, Space.World);
		helpers.maxUpwards.Rotate(Vector3.up, deltaYaw, Space.World);
		helpers.maxDownwards.Rotate(Vector3.up, deltaYaw, Space.World);
	}

	// Process rotation around the X axis
	protected virtual void ProcessVerticalRotation() {
		// Direct mode maps the stick straight to a pitch. -1 gives the upward limit, 0 gives
		// neutral and 1 gives the downward limit, and the previous pitch is not kept.
		if (rotationInputType == RotationInputTypes.Direct) {
			Quaternion upwards = helpers.maxUpwards.rotation;
			Quaternion downwards = helpers.maxDownwards.rotation;
			Quaternion rotation = Quaternion.identity;

			if (Player.Input.Vertical < 0) {
				rotation = Quaternion.Slerp(helpers.horizontal.rotation, upwards, Mathf.Abs(Player.Input.Vertical));
			} else {
				rotation = Quaternion.Slerp(helpers.horizontal.rotation, helpers.maxDownwards.rotation, Mathf.Abs(Player.Input.Vertical));
			}

			// Rotate the main transform and the vertical helper
			cachedTransform.rotation = rotation;
			helpers.vertical.rotation = rotation;

			// Also calculate the deltas (needed for other calculations)
			currentRotationDeltaUpwards = Quaternion.Angle(rotation, upwards);
			currentRotationDeltaDownwards = Quaternion.Angle(rotation, downwards);
		} else {
			float deltaY = Player.Input.Vertical * (verticalInputSpeed * Player.Settings.verticalInputSpeedFactor) * deltaTime;

			cachedTransform.Rotate(cachedTransform.right, deltaY, Space.World);
			helpers.vertical.Rotate(helpers.vertical.right, deltaY, Space.World);
	
			currentRotationDeltaUpwards = Quaternion.Angle(helpers.vertical.rotation, helpers.maxUpwards.rotation);
			currentRotationDeltaDownwards = Quaternion.Angle(helpers.vertical.rotation, helpers.maxDownwards.rotation);
	
			// In smooth mode a step that goes past a limit is undone, but only if it moves further
			// outward, so the player can always turn back.
			if (currentRotationDeltaUpwards > initialRotationDeltaTotal) {
				if (deltaY > 0.0f) {
					cachedTransform.Rotate(cachedTransform.right, -deltaY, Space.World);
					helpers.vertical.Rotate(helpers.vertical.right, -deltaY, Space.World);
				}
			} else if (currentRotationDeltaDownwards > initialRotationDeltaTotal) {
				if (deltaY < 0.0f) {
					cachedTransform.Rotate(cachedTransform.right, -deltaY, Space.World);
					helpers.vertical.Rotate(helpers.vertical.right, -deltaY, Space.World);
				}
			}
		}

		// Move the rotation of the rigidbody to the main transform as well
		Player.cachedRigidbody.MoveRotation(cachedTransform.rotation);

		// Neutral and roll resets run after the rigidbody rotation has been sent, so their result
		// reaches the rigidbody on the next frame.
		ProcessVerticalReset();
		ProcessZAxisReset();
	}

	protected virtual void ProcessVerticalReset() {
		// Reset to normal rotation (around X axis) if enabled
		if (ResetToNeutralEnabled && (resetToNeutralRotationSpeed != 0.0f) && (Player.Input.Vertical == 0.0f || rotationInputType == RotationInputTypes.Direct)) {

			Quaternion rotation = helpers.horizontal.rotation;
			// Used as a Slerp fraction, so values of 1 or more snap to neutral in a single frame.
			float deltaRotation = resetToNeutralRotationSpeed * Player.Settings.resetToNeutralRotationSpeedFactor * deltaTime;

			// Rotate the transform and vertical helper towards the horizontal helper
			cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, rotation, deltaRotation);
			helpers.vertical.rotation = Quaternion.Slerp(helpers.vertical.rotation, rotation, deltaRotation);
		}
	}
	#endregion

	#region Speeds
	public float CurrentSpeed {
		get {
			return currentSpeed;
		}
		set {
			if (currentSpeed != value) {
				currentSpeed = value;

				// Make sure the accumulated speed is always higher or equal to the current speed
				if (currentSpeed > currentAccumulatedSpeed) {
					currentAccumulatedSpeed = currentSpeed;
				}

				if (currentSpeed < speedCap) {
					currentAccumulatedSpeed = currentSpeed;	
				}
			}
		}
	}

	public float CurrentAccumulatedSpeed {
		get {
			return currentAccumulatedSpeed;
		}
	}

	// Scaled speed cap
	public float SpeedCap {
		get {
			return speedCap * Player.Settings.speedCapFactor;
		}
	}

	// Scaled accumulated speed cap
	public float AccumulatedSpeedCap {
		get {
			return accumulatedSpeedCap * Player.Settings.accumulatedSpeedCapFactor;
		}
	}

	public float CurrentSpeedPercentage {
		get {
			return CurrentSpeed / SpeedCap;
		}
	}

	public float CurrentAccumulatedSpeedPercentage {
		get {
			return currentAccumulatedSpeed / AccumulatedSpeedCap;
		}
	}

	public void CopySpeedsFrom(PlayerTransformController other) {
		CurrentSpeed = other.CurrentSpeed;
		// Set after CurrentSpeed because that setter can overwrite the accumulated value.
		currentAccumulatedSpeed = other.CurrentAccumulatedSpeed;
	}

	// Calculate the speed based on the current rotation
	protected virtual void CalculateSpeeds() {
		// Speed not calculated?
		if (SpeedLocked) {
			return;
		}

		// Calculate the angle scale
		float angleScale = 0.0f;
		if (currentRotationDeltaUpwards < initialRotationDeltaUpwards) {
			// Negative values run from 0 at neutral down to -1 at the upward limit, and positive
			// values run up to 1 at the downward limit. For example, 15 degrees short of a 45
			// degree up limit gives -(1 - 15/45), about -0.67.
			angleScale = (1.0f - (currentRotationDeltaUpwards / initialRotationDeltaUpwards)) * -1.0f;
		} else if (currentRotationDeltaDownwards < initialRotationDeltaDownwards) {
			angleScale = 1.0f - (currentRotationDeltaDownwards / initialRotationDeltaDownwards);
		}

		float delta = 0.0f;
		float deltaNeutral = rotatedNeutralSpeedDelta * Player.Settings.rotatedNeutralSpeedDeltaFactor;
		float deltaUpwards = rotatedUpwardsSpeedDelta * Player.Settings.rotatedUpwardsSpeedDeltaFactor;
		float deltaDownwards = rotatedDownwardsSpeedDelta * Player.Settings.rotatedDownwardsSpeedDeltaFactor;

		// Calculate the speeds
		if (angleScale < 0.0f) {
			// Because angleScale is negative this blends toward deltaUpwards. With -1 and 0.5 at
			// scale -1 it gives 0.5 - (-1.5)(-1) = -1, which is the full climb delta.
			delta = deltaNeutral - (deltaUpwards - deltaNeutral) * angleScale;
			delta *= deltaTime;
		} else {
			delta = deltaNeutral + (deltaDownwards - deltaNeutral) * angleScale;
			delta *= deltaTime;
		}
		
		// Positive delta?
		if (delta > 0.0f) {
			// Currently accumulating speed?
			if (currentAccumulatedSpeed < AccumulatedSpeedCap) {
				currentAccumulatedSpeed = Mathf.Min(currentAccumulatedSpeed + delta, AccumulatedSpeedCap);

				// Currently accumulating speed and not the actual speed? (current speed is only accumulated until SpeedCap has been reached)
				if (currentSpeed < SpeedCap) {
					currentSpeed = Mathf.Min(currentSpeed + delta, SpeedCap);
				}
			}
		} else {
			// Decelerating
			currentAccumulatedSpeed = Mathf.Max(currentAccumulatedSpeed + delta, 0.0f);
			if (currentAccumulatedSpeed < currentSpeed) {
				currentSpeed = currentAccumulatedSpeed;
			}
		}

		// If the accumulated speed cap has been reached and speed succeeded delta is enabled, decrease the current and accumulated speed
		float speedCapSucceededDelta = this.speedCapSucceededDelta * Player.Settings.speedCapSucceededDeltaFactor * deltaTime;
		// Anything above a cap, for example from UpdateSpeed boosts, is reduced by this negative
		// delta each frame rather than clamped.
		if (currentAccumulatedSpeed > AccumulatedSpeedCap) {
			currentAccumulatedSpeed += speedCapSucceededDelta;
		}
		if (currentSpeed > SpeedCap) {
			currentSpeed += speedCapSucceededDelta;
		}
	}

	// Reset the game object rotation
	protected virtual void ProcessZAxisReset() {
		// Z axis reset
		Vector3 eulerAngles = cachedTransform.eulerAngles;
		Vector3 neutralAngles = eulerAngles;
		float delta = resetZAxisRotationSpeed * Player.Settings.resetZAxisRotationSpeedFactor * deltaTime;
		neutralAngles.z = Mathf.LerpAngle(eulerAngles.z, 0.0f, delta);
		if (neutralAngles.z != eulerAngles.z) {
			cachedTransform.eulerAngles = neutralAngles;
		}
	}
	#endregion

	#region Movement
	public Vector3 MovementDelta { get; private set; }
	public Vector3 MovementForward { get; private set; }

	// Move the player
	protected virtual void ProcessMovement() {
		// Calculate movement
		Vector3 startPosition = cachedTransform.position;
		Vector3 position = startPosition;
		float speed = currentSpeed;

		// Update this worlds position and calculate the final position
		position += cachedTransform.forward * (speed * deltaTime);
		position += ProcessGravity();

		// Extra per-frame check to make sure the player doesn't move through walls and ground
		if (MovementExtraLineCastEnabled) {
			Vector3 p1 = startPosition;
			Vector3 p2 = position;
			if (Physics.Linecast(p1, p2, out groundHit, altitudeRaycastMask)) {
				// Hitting something kills forward speed over 0.01 seconds. The player is then
				// placed 0.6 units back from the hit point, toward the start position.
				UpdateSpeed(-currentSpeed, 0.01f, 0.0f);
				position = Vector3.Normalize(startPosition - groundHit.point) * 0.6f + groundHit.point;
			}
		}

		// Update the position and store the movement delta/forward
		cachedTransform.position = position;
		// MovementForward is zero when there was no movement, and UpdateRotationWithReflect then
		// reflects a zero vector.
		MovementDelta = position - startPosition;
		MovementForward = MovementDelta.normalized;
	}

	// Move the rigidbody
	protected virtual void ProcessRigidBodyMovement() {
		Vector3 position = cachedTransform.position;
		
		// Update the Rigidbody's position if the Rigidbody's position is different from the actual position
		Player.cachedRigidbody.MovePosition(position);
	}

	// Process the gravity
	protected virtual Vector3 ProcessGravity() {
		Vector3 gravity = Vector3.zero;

		// Gravity lowered from outside climbs back up at gravityUpdateSpeed, but only until it
		// reaches normalGravity.
		if (Gravity < normalGravity) {
			Gravity += (gravityUpdateSpeed * deltaTime);
		}

		if (GravityEnabled) {
			if (!Player.Collision.IsColliding) {
				float speedAlpha = Mathf.Clamp01(currentSpeed / SpeedCap);
				// A speed factor of 0 gives full gravity and a factor of 1 or more gives
				// minimalGravityFactor. For example, half the cap with a minimum of 0.1 gives 0.1
				// + 0.9 * 0.5 = 0.55.
				float gravityFactor = minimalGravityFactor + (1.0f - minimalGravityFactor) * (1.0f - speedAlpha);
				gravity = Vector3.down * (Gravity * Player.Settings.gravityFactor * gravityFactor * GravityScale * deltaTime);
			}
		}

		return gravity;
	}
	#endregion

	#region Rotation
	// Update the players rotation to a specific quaternion
	public void UpdateRotation(Quaternion quaternion) {
		if (cachedTransform) {
			cachedTransform.rotation = quaternion;
		}
		Player.cachedRigidbody.MoveRotation(quaternion);
	}

	#endregion

	public float UpdateRotationWithReflect(Vector3 normal, float decayPerc = 0.0f) {
		// Calculate the bounced force and the current flight direction
		Vector3 direction = MovementForward;

		// Reflect the flight direction
		Vector3 reflection = Vector3.Reflect(direction, normal);

		// Combine the flight direction and the reflection
		Vector3 rotationForward = (decayPerc >= 0.0f) ? Vector3.Lerp(reflection, direction, decayPerc) : Vector3.Lerp(normal, reflection, 1.0f + decayPerc);
		Quaternion rotation = Quaternion.LookRotation(rotationForward, Vector3.up);

		// Update this worlds rotation and the rigidbodies rotation
		cachedTransform.rotation = rotation;
		Player.cachedRigidbody.MoveRotation(rotation);

		// Returns how head-on the hit was: -1 when flying straight into the surface and 0 when
		// grazing it.
		return Vector3.Dot(normal, direction);
	}
	
	#region Speed
	public void UpdateSpeed(float amount, float time, float delay = 0) {
		// Without a duration or delay, or when the object is inactive so coroutines cannot run,
		// the amount is applied at once.
		if (time > 0.0f || delay != 0.0f) {
			if (gameObject.activeInHierarchy) {
				StartCoroutine(RunUpdateSpeed(amount, time, delay));
				return;
			}
		}

		CurrentSpeed += amount;
	}

	private IEnumerator RunUpdateSpeed(float amount, float time, float delay) {
		// Wait before updating?
		if (delay > 0) {
			float preSpeed = CurrentSpeed;
			// During the delay speed is held at least at the raw speedCap field, which has no
			// settings factor. Afterwards it tweens to the speed before the delay plus the amount,
			// over 1 second.
			if (CurrentSpeed < speedCap) {
				CurrentSpeed = speedCap;
			}
			yield return new WaitForSeconds(delay);
			UpdateSpeed(preSpeed + amount - CurrentSpeed, 1.0f, 0.0f);
			yield break;
		}

		float delta = amount / time;
		while (time > 0.0f) {
			// Reuses the last frame time so each step follows the frame, and the last step is cut
			// so the total time stays exact.
			float deltaTime = Mathf.Min(this.deltaTime, time);
			// When accumulated speed is ahead, this frame's share is added to it, clamped to the cap.
			if (currentAccumulatedSpeed > CurrentSpeed) {
				currentAccumulatedSpeed = Mathf.Clamp(currentAccumulatedSpeed + delta * deltaTime, 0.0f, AccumulatedSpeedCap);
				CurrentSpeed = currentAccumulatedSpeed;
			} else {
				CurrentSpeed += delta * deltaTime;
			}
			time -= deltaTime;
			yield return null;
		}
	}
	#endregion
	
	public void UpdatePosition(Vector3 position) {
		if (cachedTransform) {
			cachedTransform.position = position;
		}
		Player.cachedRigidbody.MovePosition(position);
	}

	#region Collisions
	protected virtual void CheckCollisions() {
		if (Player.Collision.IsColliding) {
			cachedTransform.position = Player.cachedRigidbody.transform.position;
		}
	}
	#endregion

	#region Altitude
	public float CurrentAltitude {
		get {
			return currentAltitude;
		}
	}

	public float CurrentAltitudePercentage {
		get {
			// A missed raycast counts as full length, so the result is 1 when there is no ground
			// within range.
			return Mathf.Clamp01(currentAltitude / altitudeRaycastLength);
		}
	}

	protected virtual void CalculateAltitude() {
		// Altitude calculation disabled?
		if (!AltitudeCalculationEnabled) {
			return;
		}

		// First send an extra raycast starting from the middle bottom of this object
		// to calculate the closest altitude to the ground below it 
		Vector3 raycastOrigin = Player.cachedRigidbody.position;

		// Now cycle through the possible extra raycast origins
		if (altitudeRaycastTransforms != null) {
			foreach (Transform transform in altitudeRaycastTransforms) {
				// Find the lowest Y transform
				Vector3 origin = transform.position;
				if (origin.y < raycastOrigin.y) {
					raycastOrigin = origin;
				}
			}
		}

		// Calculate the altitude
		RaycastHit groundHit;
		if (Physics.Raycast(raycastOrigin, Vector3.down, out groundHit, altitudeRaycastLength, altitudeRaycastMask)) {
			currentAltitude = groundHit.distance;
		} else {
			currentAltitude = altitudeRaycastLength;
		}

		// Records the highest world Y reached, not the height above the ground.
		if (raycastOrigin.y > GameLevelProgress.Altitude) {
			GameLevelProgress.Altitude = raycastOrigin.y;
		}
	}
	#endregion

	void OnDrawGizmos() {
		if (Application.isPlaying && enabled) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(cachedTransform.position, 0.25f);
		}
	}

	#region RotationHelpers
	// These helpers are hidden game objects that are being rotated inside the PlayerTransformController
	// the actual velocity is calculated by the angle between the main rotation axis and the rotation axis points
	private class RotationHelpers {
		public Transform horizontal;
		public Transform vertical;
		public Transform maxUpwards;
		public Transform maxDownwards;
	}

	#endregion
}
