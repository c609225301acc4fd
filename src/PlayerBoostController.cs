using UnityEngine;

/// <summary>
/// Raises the player's speed by a factor and holds it there for the length of a boost.
/// </summary>
public class PlayerBoostController : MonoBehaviour, IPlayerController
{
	public delegate void BoostDelegate(PlayerBoostController boost);

	public event BoostDelegate BoostStarted;
	public event BoostDelegate BoostEnded;

	// Kept from PlayerAwake, so a prediction copy cut loose from its Player still boosts its own
	// movement.
	protected PlayerTransformController transformController;

	protected float boostTimeLeft;
	protected float boostSpeed;

	public Player Player { get; set; }

	public bool InBoost { get; private set; }

	public virtual void PlayerAwake()
	{
		transformController = Player.Transform;
	}

	public virtual void PlayerStart()
	{
	}

	protected virtual void Update()
	{
		UpdateBoost(Time.deltaTime);
	}

	public void StartBoost(float duration, float speedMultiplierFactor)
	{
		boostTimeLeft = duration;
		boostSpeed = transformController.CurrentSpeed * speedMultiplierFactor;
		transformController.CurrentSpeed = boostSpeed;
		InBoost = true;

		if (BoostStarted != null)
			BoostStarted(this);
	}

	public void StopBoost()
	{
		if (!InBoost)
			return;

		InBoost = false;

		if (BoostEnded != null)
			BoostEnded(this);
	}

	public void UpdateBoost(float deltaTime)
	{
		if (!InBoost)
			return;

		// The transform controller bleeds off speed above its caps every frame; the boost holds it up.
		if (transformController.CurrentSpeed < boostSpeed)
			transformController.CurrentSpeed = boostSpeed;

		boostTimeLeft -= deltaTime;
		if (boostTimeLeft <= 0f)
			StopBoost();
	}

	public void CopyBoostFrom(PlayerBoostController other)
	{
		InBoost = other.InBoost;
		boostTimeLeft = other.boostTimeLeft;
		boostSpeed = other.boostSpeed;
	}
}
