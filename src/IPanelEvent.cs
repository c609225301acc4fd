/*
 * Serializable hook that, when run with a panel, calls the assigned switcher first, then the
 * OnExecuted event, then the inspector UnityEvent, skipping any that is unset.
 */
using UnityEngine;

[System.Serializable]
public class IPanelEvent {

	[System.Serializable]
	public class PanelEvent : UnityEngine.Events.UnityEvent<IPanel> { }

	public event IPanel.PanelDelegate OnExecuted;

	[SerializeField]
	protected IPanelSwitcher switcher;
	[SerializeField]
	protected PanelEvent onExecuted;
	
	public void Execute (IPanel panel) {
		
		if (switcher != null)
			switcher.Execute(panel);
		
		if (OnExecuted != null)
			OnExecuted(panel);

		if (onExecuted != null)
			onExecuted.Invoke(panel);
	}
}
