/*
 * Makes this visual object smoothly follow the player and lean with steering, in whichever update
 * loop updateType selects. While colliding outside landing it eases toward the rigidbody's pose;
 * otherwise it eases toward the transform controller's pose. It then rolls toward a lean set by
 * horizontal input. OnEnable snaps straight to the target by passing a very large delta time.
 */
using UnityEngine;

public class PlayerTransformVisualsController : MonoBehaviour, IPlayerController 
{
	public enum UpdateTypes : int { Update = 0, LateUpdate, FixedUpdate }
	[Header("Transform Update")]
	public UpdateTypes updateType = UpdateTypes.Update;

	[Header("Tilt")]
	public Transform overrideTiltTransform;
	public float positionFollowSpeed = 10;
	public float rotationFollowSpeed = 10;
	public float maxTiltRotation = 90;
	public float tiltRotationSpeed = 1;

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
	}
	#endregion

	#region MonoBehaviour implementation
	void Update ()
	{
		if (updateType == UpdateTypes.Update)
			DoUpdate();
	}

	void LateUpdate()
	{
		if (updateType == UpdateTypes.LateUpdate)
			DoUpdate();
	}

	void FixedUpdate()
	{
		if (updateType == UpdateTypes.FixedUpdate)
			DoUpdate();
	}

	protected virtual void OnEnable()
	{
		if (this.enabled)
		{
			try
			{
				// A delta of 1000 pushes the Lerp, Slerp and LerpAngle factors past 1, where they
				// clamp, so position, rotation and tilt snap straight to their targets.
				DoUpdateTransform(1000);
				DoTilt(1000);
			}
			catch { } // avoid bizarre exceptions when the player is destroyed
		}
	}
	#endregion

	#region Update methods
	protected virtual void DoUpdate()
	{
		DoUpdateTransform(Time.deltaTime);
		DoTilt(Time.deltaTime);
	}

	protected virtual void DoUpdateTransform(float deltaTime)
	{
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;

		// In flight while colliding, the physics body's pose is followed. During or after landing,
		// the transform controller's pose is used even when colliding.
		if (Player.Collision.IsColliding && ! Player.IsLanding && ! Player.IsLanded)
		{
			position = Player.cachedRigidbody.position;
			rotation = Player.cachedRigidbody.rotation;
		}
		else
		{
			position = Player.Transform.Position;
			rotation = Player.Transform.Rotation;
		}
			
		// Closes a fixed share of the gap each step; for example, speed 10 with delta 0.02 moves
		// 20% of the remaining distance.
		transform.position = Vector3.Lerp(transform.position, position, positionFollowSpeed * deltaTime);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationFollowSpeed * deltaTime);
	}

	protected virtual void DoTilt(float deltaTime)
	{
		// The tilt goes to overrideTiltTransform when it is set, but dtFactor still comes from
		// this object's up axis.
		Transform tiltTransform = overrideTiltTransform;
		if (! tiltTransform)
			tiltTransform = transform;

		// use this gameObject's up so it points to down 
		float dtFactor = Mathf.Abs(Vector3.Dot(transform.up, Vector3.down));
		// A zero factor while landing or landed makes the target roll 0, so any lean eases back
		// out.
		if (Player.IsLanding || Player.IsLanded)
			dtFactor = 0f;

		float rot = maxTiltRotation * dtFactor;
		Vector3 euler = tiltTransform.localEulerAngles;
		euler.z = Mathf.LerpAngle(euler.z,
			Player.Input.Horizontal * (rot * -1),
			tiltRotationSpeed * deltaTime);

		tiltTransform.localEulerAngles = euler;
	}
	#endregion
}
