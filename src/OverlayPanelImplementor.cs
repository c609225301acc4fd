/*
 * Binds to the OverlayPanel on the same GameObject and by default deactivates it when it is
 * closed, confirmed or cancelled; subclasses can override each handler.
 */
using UnityEngine;

[RequireComponent(typeof(OverlayPanel))]
public class OverlayPanelImplementor : MonoBehaviour
{
	public OverlayPanel Panel {get; protected set;}

	protected virtual void Awake()
	{
		Panel = GetComponent<OverlayPanel>();

		Panel.Closed += OverlayPanelClosed;
		Panel.Confirmed += OverlayPanelConfirmed;
		Panel.Cancelled += OverlayPanelCancelled;
	}

	protected virtual void OverlayPanelClosed()
	{
		Panel.Deactivate();
	}

	protected virtual void OverlayPanelCancelled()
	{
		Panel.Deactivate();
	}

	protected virtual void OverlayPanelConfirmed()
	{
		Panel.Deactivate();
	}
}
