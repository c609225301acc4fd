using UnityEngine;
using System.Reflection;

/// <summary>
/// Force a panel to be awakened and registered in IPanel registration list.
/// </summary>
public class PanelRegistrationForcer : MonoBehaviour {

	public bool searchChildrenRecursively = true;


	protected virtual void Awake () {

		//force existing children to register if not active
		MethodInfo awake = typeof(IPanel).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic);

		// With recursion off, only components on direct children are registered.
		if (searchChildrenRecursively) {

			ForceRegistration(GetComponentsInChildren<IPanel>(true), awake);
		}
		else {

			foreach (Transform child in transform) {

				ForceRegistration(child.GetComponents<IPanel>(), awake);
			}
		}
	}


	protected virtual void ForceRegistration (IPanel[] panels, MethodInfo awake) {

		for (int i = 0; i < panels.Length; i++) {

			awake.Invoke(panels[i], null);
		}
	}
}
