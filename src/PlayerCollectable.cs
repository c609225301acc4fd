/*
 * Pickup that, once picked up, records its collectable type and value in level progress and raises
 * a static Collected event. Its other overrides only call the base class.
 */
using UnityEngine;

public class PlayerCollectable : PlayerPickup
{
	public delegate void CollectableDelegate(PlayerCollectable collectable);

	public static event CollectableDelegate Collected;

	[Space(8)]
	public CF_CollectableTypes collectableType;
	[DropDownString("GetCollectableValueStrings")]
	public int collectableValue = 0;

	/// <summary>
	/// The letter names of the collectable type's set, listed by the collectableValue drop-down.
	/// </summary>
	protected string[] GetCollectableValueStrings()
	{
		// Looks up a type named after the enum member. If none is found, the drop-down gets an
		// empty list.
		System.Type type = System.Type.GetType(collectableType.ToString());
		return type != null ? System.Enum.GetNames(type) : new string[0];
	}

	protected override void Reset()
	{
		base.Reset ();
	}

	protected override void OnTriggerEnter (Collider other)
	{
		base.OnTriggerEnter (other);
	}

	protected override void ProcessPickedUp (Player player)
	{
		base.ProcessPickedUp (player);
	}

	protected override void HandlePickedUp (Player player)
	{
		base.HandlePickedUp(player);

		// Save collectables
		GameLevelProgress.AddCollectedCollectable(collectableType, collectableValue);
		
		if (Collected != null)
		{
			Collected(this);
		}
	}
}
