/*
 * Activates its target on Execute unless the target is already active; the source panel is
 * ignored.
 */
using UnityEngine;

public class PanelSwitcherSimple : IPanelSwitcher {
	
	public IPanel target;
	
	public override void Execute (IPanel from) {
		
		if (target != null && !target.IsActivated)
			target.Activate();
	}
}
