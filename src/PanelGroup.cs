/*
 * Makes the listed panels mutually exclusive. Start subscribes to each panel's activation and then
 * activates the panel at index activateOnStart, if that index is not negative.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGroup : MonoBehaviour {

	[SerializeField]
	List<IPanel> panels;
	public int activateOnStart = -1;

	// Use this for initialization
	void Start () {

		foreach (IPanel panel in panels) {

			if (panel != null)
				panel.OnActivated += HandlePanelActivated;
		}

		if (activateOnStart >= 0)
			panels[activateOnStart].Activate();
	}



	protected virtual void HandlePanelActivated(IPanel panel) {

		if (!panels.Contains(panel)) return;

		foreach (IPanel p in panels) {

			if (p != null && p != panel) {

				// Panels still in Unknown state are deactivated too, so ones never shown are
				// hidden on the first switch.
				if (p.IsActivated || p.State == IPanel.States.Unknown)
					p.Deactivate ();
			}
		}
	}
}
