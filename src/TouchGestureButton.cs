/*
 * On click, reports a Tap gesture at this button's position to the linked gestures pad, as if it
 * had been tapped there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchGestureButton : MonoBehaviour {

	public TouchGesturesPad gesturesPad;
	
	public void OnClick() {
		Debug.Log("CLICK ACTION");
		gesturesPad.FireGesture(new TouchGesturesPad.Gesture(TouchGesturesPad.Gestures.Tap, transform.position, transform.position));
	}
	
}
