/*
 * Each frame, rolls this object around its local z toward a lean set by horizontal input. The lean
 * is scaled by how closely the object's up axis lines up with world up or down.
 */
using UnityEngine;

public class PlayerTiltVisualsController : MonoBehaviour, IPlayerController 
{
	public float maxRotation = 90;
	public float rotateSpeed = 1;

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
		// use this gameObject's up so it points to down 
		float dtFactor = Mathf.Abs(Vector3.Dot(transform.up, Vector3.down));

		// For example, an up axis pointing straight down gives dtFactor 1, so full right input
		// targets -maxRotation; a horizontal up axis gives 0 and no lean.
		float rot = maxRotation * dtFactor;
		Vector3 euler = transform.localEulerAngles;
		euler.z = Mathf.LerpAngle(euler.z,
			Player.Input.Horizontal * (rot * -1),
			rotateSpeed * Time.deltaTime);

		transform.localEulerAngles = euler;
	}
	#endregion
}
