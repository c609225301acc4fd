/*
 * A panel whose buttons map string keys to switchers. ButtonClicked runs every button whose key
 * equals the given key, using case-sensitive equality, and passes this panel as the source.
 */
using UnityEngine;

public class PanelMultiSwitcherByKey : PanelAnimatable {

	[System.Serializable]
	public class Button {

		public string key;
		public IPanelSwitcher switcher;

		public virtual void ProcessClicked (IPanel panel) {

			if (switcher != null) switcher.Execute(panel);
		}
	}

	public Button[] buttons = new Button[0];

	public void ButtonClicked (string key) {
	
		if (buttons != null && buttons.Length > 0) {

			foreach (Button but in buttons) {

				if (but.key.Equals(key)) {

					but.ProcessClicked(this);
				}
			}
		}
	}
}
