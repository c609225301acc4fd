/*
 * Forwards pointer down, up and click events on this UI element as events that carry which mouse
 * button was used, found by parsing the pointer button's name.
 */
using UnityEngine;
using System;

using UnityEngine.EventSystems;

public class MouseButtonsPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {

	public delegate void MouseButtonsDelegate(MouseButtons button);
	public event MouseButtonsDelegate MouseButtonDown;
	public event MouseButtonsDelegate MouseButtonUp;
	public event MouseButtonsDelegate MouseButtonClick;

	public enum MouseButtons {
		Left,
		Right,
		Middle,
	}

	public void OnPointerDown(PointerEventData data) {
		if (MouseButtonDown != null)
			MouseButtonDown(ParseMouseButton(data.button.ToString()));
	}

	public void OnPointerUp(PointerEventData data) {
		if (MouseButtonUp != null)
			MouseButtonUp(ParseMouseButton(data.button.ToString()));
	}

	public void OnPointerClick(PointerEventData data) {
		if (MouseButtonClick != null)
			MouseButtonClick(ParseMouseButton(data.button.ToString()));
	}

	private MouseButtons ParseMouseButton(string name) {
		// This works because the enum names match PointerEventData.InputButton's Left, Right and
		// Middle; renaming one would make Enum.Parse throw.
		return (MouseButtons)Enum.Parse(typeof(MouseButtons), name);
	}

}
