using UnityEngine;

/// <summary>
/// Base class for anything the player can pickup (coins, gems, etc...)
/// </summary>
[RequireComponent(typeof(Collider))]
public class PlayerPickup : MonoBehaviour
{
    /// <summary>
    /// Signature for the OnPickedUp event.
    /// </summary>
    /// <param name="pickup">The pickup that was picked up.</param>
    public delegate void PickupDelegate(PlayerPickup pickup);

    /// <summary>
    /// Event fired when this pickup is picked up.
    /// </summary>
    public event PickupDelegate OnPickedUp;
    
    /// <summary>
    /// How much score the player earns when they collect this pickup.
    /// </summary>
    public int score = 100;

    /// <summary>
    /// Can be used to see if the player has collected this pickup.
    /// </summary>
    public bool PickedUp { get; protected set; }

    /// <summary>
    /// Can be used to see which player got this pickup.
    /// </summary>
    public Player Player { get; protected set; }

    /// <summary>
    /// Should the game object be disabled when it is picked up.
    /// </summary>
    public bool disableOnTrigger = true;

	/// <summary>
    /// This function is called when the script is first added or can be called with the "Reset" context menu command
    /// </summary>
    protected virtual void Reset ()
    {
        // The collider on this should be a trigger
        this.GetComponent<Collider>().isTrigger = true;
    }

    /// <summary>
    /// Triggers player collected when a trigger with the player tag enters this trigger.
    /// </summary>
    /// <param name="other">Other.</param>
    protected virtual void OnTriggerEnter (Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // The Player component may sit on a parent of the tagged collider; if none is found,
            // Player is null and the pickup is still processed.
            ProcessPickedUp(other.gameObject.GetComponentInParent<Player>());
        }
    }

    /// <summary>
    /// Process picked up step by step.  Initializes variables, disables colliders, and calls fire event/do anything.
    /// </summary>
    protected virtual void ProcessPickedUp(Player player)
    {
        Player = player;
        PickedUp = true;
        // A disabled collider gets no more trigger callbacks, so a second touch cannot add the
        // score again.
        this.GetComponent<Collider>().enabled = false;
        HandlePickedUp(player);

        // If we have an event, fire it
        if (OnPickedUp != null)
        {
            // Fires after HandlePickedUp, so listeners see the updated level score, and the object
            // may already be inactive; the event is still raised because it is a plain C# call.
            OnPickedUp(this);
        }
    }

    /// <summary>
    /// The real call to the object to have it react to being picked up.  Add score to the player and potentially disable ourselves.
    /// </summary>
    protected virtual void HandlePickedUp(Player player)
    {
        // With score 100 and a level score of 250, the level score becomes 350.
        GameLevelProgress.Score = GameLevelProgress.Score + score;

        if (disableOnTrigger)
        {
        	gameObject.SetActive(false);
        }
    }
}
