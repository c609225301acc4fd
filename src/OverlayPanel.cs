/// <summary>
/// Overlay whose buttons raise events; an OverlayPanelImplementor on the same object reacts to them.
/// </summary>
public class OverlayPanel : IPanel
{
	public event System.Action Closed;
	public event System.Action Confirmed;
	public event System.Action Cancelled;

	public void Button_Close()
	{
		if (Closed != null) Closed();
	}

	public void Button_Confirm()
	{
		if (Confirmed != null) Confirmed();
	}

	public void Button_Cancel()
	{
		if (Cancelled != null) Cancelled();
	}
}
