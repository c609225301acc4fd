using UnityEngine;
using System.Reflection;

/// <summary>
/// Runs one trick at a time. Its settings asset is found by naming convention, and its timing comes
/// from a Sequences entry with the same name as the trick.
/// </summary>
public class PlayerTricksController : MonoBehaviour, IPlayerController {
	#region Delegates
	public delegate void TrickDelegate(PlayerTricks trick);
	#endregion

	#region Events
	public event TrickDelegate TrickStarted;
	public event TrickDelegate TrickFinished;
	#endregion

	#region Variables
	// -------------------------------------------------------------
	// Variables
	// -------------------------------------------------------------

	[Header("Settings")]
	public PlayerTrickSettings SaltoSettings;

	// -------------------------------------------------------------
	// Required variables and references
	// -------------------------------------------------------------

	protected PlayerTrickSettings	currentTrickSettings;				// Reference to the current trick scriptable object

	// -------------------------------------------------------------
	// Generic trick cancel function
	// -------------------------------------------------------------

	protected System.Action CancelTrickHandler;						// Cancel trick delegate

	// -------------------------------------------------------------
	// Score
	// -------------------------------------------------------------

	protected int			currentTrickScore;						// The score of the current trick

	// -------------------------------------------------------------
	// PreTrick variables
	// -------------------------------------------------------------

	protected float 	preTrickHorizontalScale;
	protected float 	preTrickVerticalScale;
	protected bool		preTrickInputBlocked;
	protected float 	preTrickGravityFactor;
	protected float 	preTrickWallbouncSpeedMultiplierScale;
	#endregion

	#region Interface
	public Player Player { get; set; }

	// The currently active trick
	public PlayerTricks CurrentTrick { get; private set; }

	// Is a new trick being made
	public bool MakingTrick { get { return (int)CurrentTrick >= 0; } }
	#endregion

	#region MonoBehaviour
	public virtual void PlayerAwake() {
		// Reset variables
		CurrentTrick = PlayerTricks.None;
	}

	public virtual void PlayerStart() {
		// Subscribe to external tricker events
		Player.Collision.PreWallbounce += Player_Collision_PreWallbounce;
	}

	protected virtual void OnDestroy() {
		// Unsubscribe from extenral player trick events
        Player.Collision.PreWallbounce -= Player_Collision_PreWallbounce;

	    // Stops any sequence still running under a trick name so that no finish callback fires
	    // after destruction.
	    foreach (string trickName in System.Enum.GetNames(typeof(PlayerTricks)))
	    {
            if (Sequences.IsSequenceActive(trickName))
                Sequences.StopSequence(trickName);
        }
    }

	// Failed trick when being disabled
	protected virtual void OnDisable() {
		// Disabling in the middle of a trick scores it as failed and restores the pre-trick
		// settings.
		CancelTrick();
	}
	#endregion

	#region Eventhandlers
	// If the player colllides then this is considered a failed trick
	protected virtual void Player_Collision_PreWallbounce(Collision collision) {
		CancelTrick();
	}
	#endregion

	#region Tricks
	// Try to start a new trick
	public void StartTrick(PlayerTricks trick) {
		// Do not allow starting new tricks when being paused for flag
		if (GameLevelManager.Instance.pausedForFlag) {
			Debug.Log("I Can't do the trick, the game is paused!");
			return;
		}

		// Do not allow starting a new trick if another trick is currently active
		if (CurrentTrick != PlayerTricks.None) {
			Debug.LogWarning(string.Format("[Tricks] Player trying to start trick {0} but we're still making the trick {1}", trick.ToString(), CurrentTrick.ToString()));
			return;
		}
		
		if (!enabled) {
			Debug.LogWarning(string.Format("[Tricks] Player trying to start trick {0} but the controller is disabled", trick.ToString()));
			return;
		}

		Debug.Log("[Tricks] Start trick: " + trick);

		// Make the actual trick
		CurrentTrick = trick;

		// Dispatch started trick event, before a trick that cannot run finishes at once
		if (TrickStarted != null) {
			TrickStarted(CurrentTrick);
		}

		switch (trick) {
		default: ProcessDefaultTrick(); break;
		}
	}

	// Cancel a trick
	public void CancelTrick() {
		// Active trick?
		if (!MakingTrick) {
			return;
		}
		// Boom fade out baby fade out! Cancel the trick
		if (CancelTrickHandler != null) {
			CancelTrickHandler();
		}
	}
	#endregion

	#region Helpers
	protected virtual void HandleCurrentTrickFinished() {
		PlayerTricks trick = CurrentTrick;
		CurrentTrick = PlayerTricks.None;
		if (TrickFinished != null) {
			// Fires after the reset, so listeners see no trick running, with the trick that just
			// ended.
			TrickFinished(trick);
		}
	}

	protected virtual void ProcessPreTrickSettings(PlayerTrickSettings settings) {
		// Store previous scales
		preTrickHorizontalScale = Player.Input.HorizontalScale;
		preTrickVerticalScale = Player.Input.VerticalScale;
		preTrickGravityFactor = Player.Transform.GravityScale;
		preTrickInputBlocked = !Player.Input.enabled;
		preTrickWallbouncSpeedMultiplierScale = Player.Collision.WallBouncesSpeedMultiplierScale;

		// Update the input
		Player.Input.HorizontalScale = settings.horizontalInputSpeedScale;
		Player.Input.VerticalScale = settings.verticalInputSpeedScale;
		Player.Input.enabled = !settings.inputBlocked;

		// Update gravity factor
		Player.Transform.GravityScale = settings.gravityScale;

		// Adjust the speed scale
		Player.Transform.UpdateSpeed((Player.Transform.CurrentSpeed * settings.preTrickSpeedFactor) - Player.Transform.CurrentSpeed, settings.preTrickSpeedUpdateTime, 0.0f);

		// Enable/disable wall bounces
		Player.Collision.WallBouncesSpeedMultiplierScale = settings.wallbounceSpeedMultiplierScale;
	}

	protected virtual void ProcessPostTrickSettings(PlayerTrickSettings settings) {
		// Restore input
		Player.Input.HorizontalScale = preTrickHorizontalScale;
		Player.Input.VerticalScale = preTrickVerticalScale;
		Player.Input.enabled = !preTrickInputBlocked;

		// Reset gravity factor
		Player.Transform.GravityScale = preTrickGravityFactor;

		// Restore bouncing
		Player.Collision.WallBouncesSpeedMultiplierScale = preTrickWallbouncSpeedMultiplierScale;
	}
	#endregion

	#region Default trick
	// Process a new default trick
	private void ProcessDefaultTrick() {
		// Get the specific trick settings scriptable object
		currentTrickSettings = null;
		// The field must be public, not static, and named after the trick followed by "Settings",
		// for example SaltoSettings for Salto. Otherwise the trick ends at once with no score.
		FieldInfo settingsFieldInfo = GetType().GetField(string.Format("{0}Settings", CurrentTrick.ToString()), BindingFlags.Instance | BindingFlags.Public);
		if (settingsFieldInfo != null) {
			currentTrickSettings = settingsFieldInfo.GetValue(this) as PlayerTrickSettings;
		}
		if (currentTrickSettings == null) {
			Debug.LogError("[PlayerTricksController] ProcessDefaultTrick: Could not retrieve necessary PlayerTricksSettings asset for " + CurrentTrick.ToString());
			HandleCurrentTrickFinished();
			return;
		}

		// Process the pre trick settings
		ProcessPreTrickSettings(currentTrickSettings);

		// Set the delegates
		CancelTrickHandler = HandleDefaultCancelled;

		// Set the trick finish conditions
		currentTrickScore = currentTrickSettings.successfulScore;
		// The sequence calls HandleDefaultFinished when it completes, and cancelling calls that
		// same path with the failed score.
		Sequences.PlaySequence(CurrentTrick.ToString(), this, HandleDefaultFinished);
	}

	private void HandleDefaultCancelled() {
		currentTrickScore = currentTrickSettings.failedScore;
		Sequences.StopSequence(CurrentTrick.ToString());
		HandleDefaultFinished();
	}
	
	private void HandleDefaultFinished() {
		GameLevelProgress.Score += currentTrickScore;

		currentTrickScore = 0;

		// Restoring uses the saved pre-trick values, so the settings object passed in here is not
		// read.
		ProcessPostTrickSettings(SaltoSettings);

		HandleCurrentTrickFinished();
	}
	#endregion
}
