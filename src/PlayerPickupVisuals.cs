/*
 * Base visuals for a pickup. On Awake it subscribes to the pickup's picked-up event, keeps the
 * pickup object enabled and registers with PlayerPickupVisualsManager, which calls ManagedUpdate
 * every frame. Before pickup the visual spins, except on mobile. After pickup the object moves
 * toward the player's hip while shrinking, and deactivates once it is close or small enough.
 * Subclasses extend Awake, HandlePickedUp and OnDestroy and call the base versions.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerPickup))]
public class PlayerPickupVisuals : MonoBehaviour
{
	public Transform pickUpVisual;

	[Space(8)]
	public GameObject pickUpParticles;
	public Vector3 rotationSpeed = Vector3.up;
	
	public float pickedUpPlayerFollowSpeed = 10f;
	
	public float pickedUpScaleSpeed = 1f;
	
	/// <summary>
	/// Read once, when the component is created.
	/// </summary>
	private bool weAreMobile = Application.isMobilePlatform;
	
	protected PlayerPickup pickup;

	protected Transform cachedTransform;

	protected Transform playerTransform;


	protected virtual void Reset()
	{
		pickup = GetComponent<PlayerPickup>();
	}
	
	protected virtual void Awake() 
	{
		cachedTransform = transform;

		pickup = GetComponent<PlayerPickup>();
		pickup.OnPickedUp += HandlePickedUp;

		// HACK to make sure that we don't disable the pickup, because we need it for
		// our manual visuals update 
		pickup.disableOnTrigger = false;

		// make sure the particles don't start automatically
		if (pickUpParticles != null) {
			pickUpParticles.SetActive(false);
		}

		PlayerPickupVisualsManager.Register(this);
	}

	protected virtual void Start() 
	{
	}
	
	protected virtual void OnDestroy()
	{
		pickup.OnPickedUp -= HandlePickedUp;
	}

	public virtual void ManagedUpdate(float deltaTime) 
	{
		if (!weAreMobile)
		{
			// rotationSpeed is in degrees per second about each axis.
			pickUpVisual.rotation = pickUpVisual.rotation * Quaternion.Euler(rotationSpeed * deltaTime);
		}

		if (pickup.PickedUp)
		{
			// A lerp factor of speed times delta eases in: at speed 10 and 60 fps each frame
			// covers about a sixth of the remaining distance.
			transform.position = Vector3.Lerp(transform.position, this.pickup.Player.Character.Hip.position, pickedUpPlayerFollowSpeed * deltaTime);
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, pickedUpScaleSpeed * deltaTime);			
			
			// Either test ends the animation; the scale test catches objects that shrink before
			// they reach the hip.
			if  (Vector3.Distance(this.transform.position, this.pickup.Player.Character.Hip.position) < 0.05f || this.transform.localScale.x < 0.05f)
			{
				pickup.gameObject.SetActive(false);
			}
		}
	}

	protected virtual void HandlePickedUp(PlayerPickup pickup) 
	{
		// super faster
		rotationSpeed *= 5;

		if (pickUpParticles)
		{
			pickUpParticles.SetActive(true);
			pickUpParticles.transform.rotation = pickup.Player.cachedRigidbody.rotation;
		}
	}
}
