/*
 * When the flag is collected, these visuals set a global picked-up flag, show a yell and, after a
 * short delay, run a camera tour of the flag overview points. The coroutine gathers the active
 * overview objects, skipping those whose letter collectable is already picked up. It sorts them by
 * name and hands their camera transforms to the level overview manager, hiding the player and
 * pausing for the tour. Static handlers then set each stop's show time and animation, and when the
 * tour ends they restore the player, resume the game and switch off the tour's audio listener.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FlagCollectable
{
	/// <summary>
	/// Global flag; it is reset to false whenever any flag visuals wake.
	/// </summary>
	public static bool PickedUp { get; set;}
}

public class PlayerFlagPickupVisuals : PlayerPickupVisuals
{
	/// <summary>
	/// Filled in the same order as the tour positions, so the camera index passed to
	/// HandleOverviewCameraSwitched selects the matching object.
	/// </summary>
	protected static List<FlagOverviewObject> flagOverviewObjects;
	protected static Transform playerInitializer;

	protected override void Awake() 
	{
		base.Awake();
		FlagCollectable.PickedUp =false;
	}


	protected override void HandlePickedUp(PlayerPickup pickup)
	{
		base.HandlePickedUp (pickup);
		AudioManager.PlaySFX(Clips.SFX.InteractableFlag);
		FlagCollectable.PickedUp = true;
		YellManager.ShowYell(YellManager.Type.PosHi);

		// Show flags
		playerInitializer = this.pickup.Player.transform.root;
		// Started on the level manager, so the coroutine keeps running after ManagedUpdate
		// deactivates this pickup's object.
		GameLevelManager.Instance.StartCoroutine(StartFlagOverview());
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();
		if (LevelOverviewManager.instance != null) {
			// Always reset overview manager for this bird
			LevelOverviewManager.instance.ResetEvents();
		}
	}	

	protected static IEnumerator StartFlagOverview()
	{
		yield return new WaitForSeconds(1.75f);

		LevelOverviewManager overviewMgr = LevelOverviewManager.instance;

		flagOverviewObjects = new List<FlagOverviewObject>();
		List<FlagOverviewObject> overviewObjects = FlagOverviewObject.Instances;
		foreach (FlagOverviewObject overviewObj in overviewObjects)
		{
			if (overviewObj.gameObject.activeInHierarchy && overviewObj.cameraTransform != null)
			{
				// only show active and within range objects
				if (overviewObj.targetObject != null)
				{
					PlayerLetterCollectable coll = overviewObj.targetObject.GetComponent<PlayerLetterCollectable>();
					if (coll != null && coll.PickedUp)
					{
						continue;
					}
				}
				flagOverviewObjects.Add(overviewObj);
			}
		}
		// The name order sets the tour order, for example Flag01 before Flag02.
		flagOverviewObjects.Sort(delegate(FlagOverviewObject x, FlagOverviewObject y) {
			return x.name.CompareTo(y.name);
		});

		List<Transform> positions = new List<Transform>();
		
		foreach (FlagOverviewObject overviewObj in flagOverviewObjects)
		{
			positions.Add(overviewObj.cameraTransform);
		}

		// The list is never null. If it is empty, no tour runs, and the player stays active and
		// unpaused.
		if (positions != null && positions.Count > 0)
		{
			overviewMgr.positions = positions.ToArray();
			overviewMgr.loop = false;

			// setup overview manager
			overviewMgr.ResetEvents();
			overviewMgr.SwitchedToCamera += HandleOverviewCameraSwitched;
			overviewMgr.OverviewSequenceFinished += HandleOverviewFinished;
			
			overviewMgr.GetComponent<LevelOverviewWaitForInput>().enabled = false;
			overviewMgr.gameObject.SetActive(true);

			// Disable character, finish event will enable it again
			playerInitializer.gameObject.SetActive(false);

			GameLevelManager.Instance.pausedForFlag = true;
			// A later tour turns the listener added by the first one back on.
			AudioListener listener = overviewMgr.swayCamera.gameObject.GetComponent<AudioListener>();
			if (listener == null)
				listener = overviewMgr.swayCamera.gameObject.AddComponent<AudioListener>(); //Important!
			listener.enabled = true;
		}
	}

	protected static void HandleOverviewCameraSwitched(int index) 
	{
		// The index comes from the overview manager and follows flagOverviewObjects' order.
		FlagOverviewObject overviewObj = flagOverviewObjects[index];
		LevelOverviewManager.instance.time = overviewObj.cameraShowTime;
		overviewObj.StartAnimation();
	}

	protected static void HandleOverviewFinished() 
	{
		if (playerInitializer != null)
		{
			playerInitializer.gameObject.SetActive(true);
		}
		GameLevelManager.Instance.pausedForFlag = false;
		GameLevelManager.Instance.PauseGame(false);
		GameLevelManager.Instance.ResumeGame();
		// Expects the listener that StartFlagOverview found or added on the sway camera.
		LevelOverviewManager.instance.swayCamera.gameObject.GetComponent<AudioListener>().enabled = false;
	}
	
}
