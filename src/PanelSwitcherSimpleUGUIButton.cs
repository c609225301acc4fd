/*
 * Hooks the required Button's onClick to Execute with a null source, so a click activates the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PanelSwitcherSimpleUGUIButton : PanelSwitcherSimple {
	
	protected override void Awake () {
		
		GetComponent<Button>().onClick.AddListener(()=> Execute (null));
	}
}
