/*
 * Bounces the player off the pad. OnCollisionEnter filters hits by tag, by layer and by a minimum
 * interval, then ProcessCollided applies the bounce, optionally disables the pad and raises the
 * per-pad and static events. ProcessPlayerBounce picks one of three modes. Fixed mode sends the
 * player along the pad's forward. Reflect and sphere modes compute a speed change clamped against
 * the player's speed cap and steer the player by reflection. Tuning comes from one settings asset,
 * loaded lazily from Resources and shared by all pads, and gizmos preview the directions in the
 * editor.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerBouncePad : MonoBehaviour
{
	public delegate void BouncePadDelegate(PlayerBouncePad pad);

	public event BouncePadDelegate Bounced;
	public static event BouncePadDelegate PadBounced;
	public enum DirectionType 
	{
		ReflectDirection = 0,
		FixedDirection = 1,
		SphereDirection = 2
	}

	/// <summary>
	/// Shared by every pad and loaded on the first access to Settings.
	/// </summary>
	private static PlayerBouncePadSettings settings = null;

	public static PlayerBouncePadSettings Settings {
		get {
			if (settings == null) {
				// If no asset with this name is found in a Resources folder, the field stays null
				// and the next access tries again.
				settings = Resources.Load<PlayerBouncePadSettings>("BouncePadSettings");
			}
			return settings;
		}
	}

	public DirectionType bounceDirection;

	[Tooltip("Whether the player should bounce when hit a collider (of ourselves) when that collider doesn't have the same layer as this game object (the pad).")]
	public bool requireSameLayer = true;

	public bool disableOnTriggered;
	
	[Space(8)]
	[Tooltip("Overrides the position and forward used in the calculation. If null, this transform is used")]
	public Transform overrideTransform;

	[Header("Debug")]
	public Transform lookAt;

	public Color gizmosColor = Color.red;

	public float gizmosDistance = 1.0f;

	/// <summary>
	/// Time of this pad's last accepted bounce. It starts at 0, so the first hit passes once
	/// Time.time exceeds the interval.
	/// </summary>
	private float previousBouncedTime = 0;

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.CompareTag("Player"))
		{
			// Checks the pad-side collider of the first contact, so hits on a child collider in
			// another layer are ignored.
			if (requireSameLayer && collision.contacts[0].thisCollider.gameObject.layer != gameObject.layer) {
				return;
			}
			// Debounce example with a 0.5 s interval: hits at 10.0 s and 10.3 s give one bounce,
			// and a hit at 10.6 s bounces again.
			if(Time.time - previousBouncedTime > Settings.triggerInterval)
			{
				previousBouncedTime = Time.time;
				ProcessCollided(collision, collision.gameObject.GetComponentInParent<Player>());
			}
		}
	}

	[ContextMenu("Look at item")]
	public void LookAtItem()
	{
		Debug.Log ("Look At");
		if (lookAt != null) {
			transform.LookAt (lookAt);
			// After LookAt the forward axis points at the target. A 90 degree turn about the
			// world-space right axis then points the pad's up axis at the target.
			transform.Rotate (transform.right, 90, Space.World);
		} else {
			Debug.Log ("LookAt is null");
		}
	}

	protected virtual void ProcessCollided(Collision collision, Player player)
	{
		// The bounce runs before Disable and the events, so listeners see the pad already disabled
		// when disableOnTriggered is set.
		ProcessPlayerBounce(collision, player);
	
		if (disableOnTriggered)
		{
			Disable();
		}

		if (Bounced != null)
		{
			Bounced(this);
		}
		if (PadBounced != null)
		{
			PadBounced(this);
		}
	}
	
	public virtual void Disable()
	{
		if (!enabled)
		{
			return;
		}
		enabled = false;
		// disable the collider
		GetComponentInChildren<Collider>().enabled = false;
	}

	protected virtual void ProcessPlayerBounce(Collision collision, Player player)
	{	
		Vector3 forward = Vector3.zero;

		if (overrideTransform != null) {
			forward = overrideTransform.forward;
		} else {
			forward = transform.forward;
		}
			
		float speed = 0;
		
		if(bounceDirection == DirectionType.FixedDirection)
		{
			if (Settings.fixedDirection.overridePlayerPosition)
			{
				Vector3 position = Vector3.zero;
				if (overrideTransform != null) {
					position = overrideTransform.position;
				} else {
					position = transform.position;
				}
				player.Transform.UpdatePosition(position);
			}

			// Speed change that brings the player to a target speed. Example: speedCap 20 with
			// factors 1.5 and 1 gives a target of 30, and at current speed 12 the change is 18.
			speed = ((player.Transform.speedCap * (player.Settings.BounceSpeedMultiplierFactor * Settings.fixedDirection.speedCapFactor)) - player.Transform.CurrentSpeed);

			float dot = Vector3.Dot(forward, Vector3.up);
			Vector3 gravityOrientation = -player.cachedTransform.forward;
			// Dot above 0.8 means forward is within about 37 degrees of straight up, where world
			// up would be nearly parallel to forward. In that case the player's backward direction
			// is used as the up vector.
			if(dot <= 0.8f)
			{
				gravityOrientation = Vector3.up;
			}

			player.Transform.UpdateRotation(Quaternion.LookRotation(forward, gravityOrientation));
			player.BlockControlsAndSpeed(Settings.fixedDirection.overrulePlayerControls);
		}
		else if(bounceDirection == DirectionType.ReflectDirection || bounceDirection == DirectionType.SphereDirection)
		{
			PlayerBouncePadSettings.DynamicDirection directionSettings = null;
			if (bounceDirection == DirectionType.ReflectDirection)
			{
				directionSettings = Settings.reflectDirection;
			}
			else
			{
				directionSettings = Settings.sphereDirection;
			}

			Vector3 reflectionDirection = forward;
			
			// Change as a fraction of current speed. Example: current 10, multiplier 1.2 and
			// bounce factor 1 give 2.
			speed = ((player.Transform.CurrentSpeed * directionSettings.speedMultiplierFactor) - player.Transform.CurrentSpeed) * player.Settings.BounceSpeedMultiplierFactor;

			// check whether our new speed is within min and max speedcap, otherwise reset the variable to 0
			float newSpeed = player.Transform.CurrentSpeed + speed;
			// Below the minimum, the change is raised so the sum lands exactly on it. Example: cap
			// 20 and minimum factor 0.5 give a minimum of 10; current speed 10 with change -2
			// gives 8, so the change becomes 0. Above the maximum, the change is zeroed, which
			// keeps the current speed rather than capping it.
			if (newSpeed < player.Transform.SpeedCap * directionSettings.minimumSpeedCapFactor) { // too slow, 
				speed = speed + (player.Transform.SpeedCap * directionSettings.minimumSpeedCapFactor - newSpeed);
			} else if (newSpeed > player.Transform.speedCap * directionSettings.maximumSpeedCapFactor) { // too fast
				speed = 0;
			}
			
			if (bounceDirection == DirectionType.SphereDirection)
			{
				//We just calculate the new direction by using the sphere collider as a normal
				reflectionDirection = collision.contacts[0].normal * -1;
			}
			else if (bounceDirection == DirectionType.ReflectDirection)
			{
				float dotWithPlayerForward = Vector3.Dot(reflectionDirection, player.Transform.MovementForward);
				float dotWithCollisionNormal = Vector3.Dot(reflectionDirection, collision.contacts[0].normal);
				// Switches from the pad's forward to the negated contact normal in two cases:
				// forward has a positive component along the player's movement, or forward and the
				// negated normal differ enough. The term 1 - dot is 0 when they match and 2 when
				// they are opposite, and it is tested against the threshold.
				if (dotWithPlayerForward > 0 || (Mathf.Abs(1 - (dotWithCollisionNormal * -1)) >= (directionSettings as PlayerBouncePadSettings.ReflectDirection).useCollisionNormalDotThreshold))
				{
					//Not so close to the ground, let the collidernormal do the job
					reflectionDirection = collision.contacts[0].normal * -1;
				}
			}

			player.Transform.UpdateRotationWithReflect(reflectionDirection, directionSettings.reflectionDirectionDecay);
		}

		// Every mode ends here; speed stays 0 if no branch set it.
		player.Transform.UpdateSpeed(speed, Settings.speedUpdateTime, 1.0f);
	}

	protected virtual void OnDrawGizmos()
	{
		Gizmos.color = gizmosColor;

		Vector3 position = transform.position;
		Vector3 forward = transform.forward;
		Vector3 up = transform.up;

		if (overrideTransform)
		{
			position = overrideTransform.position;
			forward = overrideTransform.forward;
			up = overrideTransform.up;
		}

		Gizmos.DrawLine(position, position + (forward * gizmosDistance));
		Gizmos.DrawWireSphere(position + (forward * gizmosDistance), 0.1f);
		if (bounceDirection == DirectionType.ReflectDirection)
		{
			// The half-transparent line mirrors -forward across the horizontal plane. The opaque
			// line first blends -forward toward up by the reflect decay setting, showing how the
			// decay changes the result.
			Gizmos.color = new Color(Gizmos.color.r, Gizmos.color.g, Gizmos.color.b, 0.5f);
			Vector3 reflectionDirection = Vector3.Reflect(-forward, Vector3.up);
			Gizmos.DrawLine(position, position + (reflectionDirection * gizmosDistance));
			Gizmos.DrawWireSphere(position + (forward * gizmosDistance), 0.1f);

			Gizmos.color = gizmosColor;
			reflectionDirection = Vector3.Reflect(Vector3.Lerp(-forward, up, PlayerBouncePad.Settings.reflectDirection.reflectionDirectionDecay).normalized, Vector3.up);
			Gizmos.DrawLine(position, position + (reflectionDirection * gizmosDistance));
			Gizmos.DrawWireSphere(position + (forward * gizmosDistance), 0.1f);
		}
	}
}
