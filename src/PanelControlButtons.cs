/*
 * A panel with optional back and continue buttons: setup shows or hides each button and stores a
 * callback, and pressing a button runs that callback and then the matching inspector event.
 */
using UnityEngine;

public class PanelControlButtons : IPanel
{
	public enum BackButtons
	{
		None = -1,
		Default = 0,
	}

	public enum ContinueButtons
	{
		None = -1,
		Default = 0,
	}

	public const string Name = "buttons";

	[Header("References")]
	public GameObject backButton;
	public GameObject continueButton;

	[Header("Events")]
	public IPanelEvent backEvent;
	public IPanelEvent continueEvent;

	protected System.Action onBack;
	protected System.Action onContinue;

	//--------------------------------------------------
	// Query
	//--------------------------------------------------
	public override string GetName()
	{
		return Name;
	}

	//--------------------------------------------------
	// Initialize
	//--------------------------------------------------

	protected override void Awake()
	{
		base.Awake();
	}

	public virtual void SetupBackButton(BackButtons type, System.Action onBack = null)
	{
		// Replaces any earlier callback; passing null leaves Back with only the event.
		this.onBack = onBack;
		// Only None hides the button; Default and any other value show it.
		backButton.SetActive(type != BackButtons.None);
	}

	public virtual void SetupContinueButton(ContinueButtons type, System.Action onContinue = null)
	{
		this.onContinue = onContinue;
		continueButton.SetActive(type != ContinueButtons.None);
	}

	//--------------------------------------------------
	// Input
	//--------------------------------------------------

	public virtual void Back()
	{
		// The callback runs before the event, so the event sees any state the callback sets.
		if(onBack != null)
		{
			onBack.Invoke();
		}

		backEvent.Execute(this);
	}

	public virtual void Continue()
	{
		if(onContinue != null)
		{
			onContinue.Invoke();
		}

		continueEvent.Execute(this);
	}
}
