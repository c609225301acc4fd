using UnityEngine;

/// <summary>
/// While enabled, keeps its transform (with the cameras under it) behind the flying player and
/// looking at it. It never switches the cameras; disabled, it stays where it is.
/// </summary>
public class SimpleCameraFollow : MonoBehaviour
{
	public float distance = 5f;
	public float height = 1.5f;
	public float followSpeed = 5f;

	private Player player;

	protected virtual void LateUpdate()
	{
		if (!player)
			player = GetComponentInParent<Player>();

		Transform target = player.cachedTransform;
		Vector3 position = target.position - target.forward * distance + Vector3.up * height;

		transform.position = Vector3.Lerp(transform.position, position, followSpeed * Time.deltaTime);
		transform.rotation = Quaternion.LookRotation(target.position - transform.position);
	}
}
