/*
 * Base switcher whose Execute does nothing; subclasses override it to change panels.
 */
using UnityEngine;

public class IPanelSwitcher : MonoBehaviour {

	protected virtual void Awake () {}

	public virtual void Execute (IPanel from) {

	}
}
