/*
 * Drives a selectable, lockable UI element: setting Selected or Locked swaps which objects are
 * active, sets toggles and pushes a transition state to the listed SelectableTransitionStates. The
 * setters call the handlers on every assignment, even when the value does not change. An inspector
 * flag flips the lock state on the next Update, and an unlock coroutine animates the lock icon
 * away, fades in a group and then clears Locked.
 */
using UnityEngine;
using System.Collections;

public class SelectableLockablePanel : MonoBehaviour
{
	//--------------------------------------------------
	// Selected
	//--------------------------------------------------
	[Header("Selected")]
	public UnityEngine.UI.Toggle[] selectedToggles;
	public GameObject[] activeWhenSelected;
	public GameObject[] activeWhenUnselected;

	[Tooltip("0 is Unselected, 1 is Selected")]
	public SelectableTransitionStates[] selectedSelectableStates;

	//--------------------------------------------------
	// Locked
	//--------------------------------------------------
	[Header("Locked")]
	public GameObject[] activeWhenLocked;
	public GameObject[] activeWhenUnlocked;

	[Tooltip("0 is Unlocked, 1 is Locked")]
	public SelectableTransitionStates[] lockedSelectableStates;

	//--------------------------------------------------

	public bool switchLocked;

	//--------------------------------------------------
	
	protected bool selected;
	protected bool locked;
	
	//--------------------------------------------------
	// Lock animation
	//--------------------------------------------------
	[Header("Unlock animation")]
	public GameObject lockIcon;
	public GameObject lockIronRotatePivot;
	public CanvasGroup fadeGroup;
	
	//--------------------------------------------------
	
	public void Update()
	{
		if(switchLocked)
		{
			switchLocked = false;
			Locked = !Locked;
		}
	}
	
	//--------------------------------------------------
	// Accessors
	//--------------------------------------------------
	
	public bool Selected
	{
		get
		{
			return selected;
		}
		
		set
		{
			bool pre = selected;
			
			selected = value;
			
			HandleSelectedUpdated(pre, selected);
		}
	}
	
	public bool Locked
	{
		get
		{
			return locked;
		}
		
		set
		{
			bool pre = locked;
			
			locked = value;
			
			HandleLockedUpdated(pre, locked);
		}
	}
	
	//--------------------------------------------------
	
	protected virtual void HandleSelectedUpdated(bool pre, bool post)
	{
		// Only the new value picks the handler; subclasses can compare it with the previous one.
		if(post)
		{
			HandleSelected();
		}
		else
		{
			HandleDeselected();
		}
	}
	
	protected virtual void HandleLockedUpdated(bool pre, bool post)
	{
		if(post)
		{
			HandleLocked();
		}
		else
		{
			HandleUnlocked();
		}
	}
	
	//--------------------------------------------------
	
	public virtual void HandleSelected()
	{
		foreach(UnityEngine.UI.Toggle t in selectedToggles)
		{
			t.isOn = true;
		}

		foreach(GameObject go in activeWhenSelected)
		{
			go.SetActive(true);
		}
		
		foreach(GameObject go in activeWhenUnselected)
		{
			go.SetActive(false);
		}

		foreach(SelectableTransitionStates state in selectedSelectableStates)
		{
			state.UpdateState((int)SelectableTransitionStates.States.Selected);
		}
	}
	
	public virtual void HandleDeselected()
	{
		foreach(UnityEngine.UI.Toggle t in selectedToggles)
		{
			t.isOn = false;
		}

		foreach(GameObject go in activeWhenSelected)
		{
			go.SetActive(false);
		}
		
		foreach(GameObject go in activeWhenUnselected)
		{
			go.SetActive(true);
		}

		foreach(SelectableTransitionStates state in selectedSelectableStates)
		{
			state.UpdateState((int)SelectableTransitionStates.States.Normal);
		}
	}
	
	public virtual void HandleLocked()
	{
		foreach(GameObject go in activeWhenLocked)
		{
			// Missing entries in the lock lists are skipped.
			if(go)
			{
				go.SetActive(true);
			}
		}
		
		foreach(GameObject go in activeWhenUnlocked)
		{
			if(go)
			{
				go.SetActive(false);
			}
		}

		foreach(SelectableTransitionStates state in lockedSelectableStates)
		{
			// Locked reuses the Selected transition state and unlocked uses Normal, matching the
			// tooltip's 1 and 0.
			state.UpdateState((int)SelectableTransitionStates.States.Selected);
		}
	}

	public virtual void HandleUnlocked()
	{
		foreach(GameObject go in activeWhenLocked)
		{
			if(go)
			{
				go.SetActive(false);
			}
		}
		
		foreach(GameObject go in activeWhenUnlocked)
		{
			if(go)
			{
				go.SetActive(true);
			}
		}

		foreach(SelectableTransitionStates state in lockedSelectableStates)
		{
			state.UpdateState((int)SelectableTransitionStates.States.Normal);
		}
	}

	public virtual void StartUnlockAnimation()
	{
		// Does nothing when already unlocked; the animation ends by setting Locked to false.
		if(Locked)
			StartCoroutine(RunUnlockAnimation());
	}

	protected System.Collections.IEnumerator RunUnlockAnimation(System.Action firstPartFinished = null, System.Action secondPartFinished = null)
	{
		// Timeline: after 0.75 s the sound plays, the lock icon slides 1100 units down in local
		// space over 1 s and the pivot starts rotating; 0.25 s later the first callback runs; 0.35
		// s after that the fade group fades from 0 to 1 over 0.5 s; and 1.5 s later, about 2.85 s
		// from the start, Locked is cleared and the second callback runs.
		yield return new WaitForSeconds(0.75f);

		AudioManager.PlaySFX(Clips.SFX.InteractableCollectable, 1f);

		iTween.MoveTo(lockIcon, iTween.Hash("time", 1f, "position", lockIcon.transform.localPosition - new Vector3(0f, 1100f, 0f), "easetype", iTween.EaseType.easeInBack, "islocal", true));
		iTween.RotateBy(lockIronRotatePivot, iTween.Hash("time", 1.5f, "delay", 0.1f, "z", 1.5f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

		yield return new WaitForSeconds(0.25f);
		
		if(firstPartFinished != null)
		{
			firstPartFinished();
		}

		yield return new WaitForSeconds(0.35f);

		fadeGroup.gameObject.SetActive(true);
		// Alpha is reset before the tween so the group does not show at its old value.
		fadeGroup.alpha = 0f;
		
		// iTween calls UpdateFadeGroupAlpha by name with each interpolated value.
		iTween.ValueTo(gameObject, iTween.Hash("time", .5f, "from", 0f, "to", 1f, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "UpdateFadeGroupAlpha"));

		yield return new WaitForSeconds(1.5f);

		// Going through the setter runs HandleUnlocked, which swaps the lock objects and
		// transition states.
		Locked = false;

		if(secondPartFinished != null)
		{
			secondPartFinished();
		}
	}

	//--------------------------------------------------

	private void UpdateFadeGroupAlpha(float value)
	{
		fadeGroup.alpha = value;
	}
}
