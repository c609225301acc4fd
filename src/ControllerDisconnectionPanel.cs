using UnityEngine;

public class ControllerDisconnectionPanel : MonoBehaviour
{
	public delegate void GameObjectDelegate(GameObject panel);
	//delegates fired on Panel shown/hidden
	public event GameObjectDelegate PanelShown;
	public event GameObjectDelegate PanelHidden;

	public static ControllerDisconnectionPanel instance
	{
		get;
		private set;
	}

	protected virtual void Awake()
	{
		// A duplicate from a reloaded scene disables and hides itself and leaves the persistent
		// instance in charge.
		if(instance != null && instance != this)
		{
			//#Only one of these panels should be active at the same time. Bail if we're not the instance.
			enabled = false;
			gameObject.SetActive(false);
			return;
		}
		instance = this;

		DontDestroyOnLoad(gameObject);
	}

	protected virtual void Start()
	{
		Controllers.Connected += ControllerConnected;
		Controllers.Disconnected += ControllerDisconnected;

		// HidePanel below restores timeScale, so it is captured first to keep the current value.
		previousTimeScale = Time.timeScale;
				
		//#hide the panel at the start.
		HidePanel();

		//#if a controller is already connected at the start,
		//treat it as if it had just been connected.
		if(Controllers.ControllerPresent)
		{
			// Counts a controller present at startup as having been connected.
			ControllerConnected();
		}
	}

	protected virtual void OnDestroy()
	{
		Controllers.Connected -= ControllerConnected;
		Controllers.Disconnected -= ControllerDisconnected;
	}

	void ControllerConnected ()
	{
		controllerActive = true;
		if(panelActive)
		{
			HidePanel();
		}
	}

	void ControllerDisconnected ()
	{
		//show inticator when user was playing with gamepad
		//and gamepad connection turned to off
		if(controllerActive)
		{
			ShowPanel();
		}
	}

	#region panel events

	public virtual void CancelPanel()
	{
		controllerActive = false;

		HidePanel();
	}

	protected virtual void ShowPanel()
	{
		gameObject.SetActive(true);

		panelActive = true;

		if(PanelShown != null)
		{
			PanelShown(gameObject);
		}

		// Stops the game while the panel is shown; the previous scale is restored on hide.
		ZeroOutTimeScale();
	}

	protected virtual void HidePanel()
	{
		gameObject.SetActive(false);

		panelActive = false;

		if(PanelHidden != null)
		{
			PanelHidden(gameObject);
		}
		// With the flag on, this also runs on the startup hide and resets timeScale to the value
		// captured in Start.
		ResetTimeScale();
	}

	protected virtual void ZeroOutTimeScale()
	{
		if(zeroTimeScaleOnDisconnect)
		{
			previousTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}
	}
		
	protected virtual void ResetTimeScale()
	{
		if(zeroTimeScaleOnDisconnect)
		{
			Time.timeScale = previousTimeScale;
		}
	}

	#endregion

	//#flag indicating we've had a controller connected at some point
	//we don't show the indicator if controllers have never been connected.
	bool controllerActive;
	/// <summary>
	/// Whether or not the panel is currently active.
	/// </summary>
	protected bool panelActive;

	/// <summary>
	/// Whether or not to zero out the game's timeScale while the panel is active.
	/// </summary>
	public bool zeroTimeScaleOnDisconnect = true;
	float previousTimeScale;

}
