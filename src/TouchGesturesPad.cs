using UnityEngine;

using UnityEngine.EventSystems;

/// <summary>
/// Turns any pointer press on this UI element into a Tap gesture at the press position, and a
/// release far enough from the press into a Swipe from the press to the release.
/// </summary>
public class TouchGesturesPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public float minSwipeDistance = 50f;

	public delegate void GesturesDelegate(Gesture gesture);
	public event GesturesDelegate GestureMade;

	[System.Serializable]
	public struct Gesture {
		public Gestures type;
		public Vector3 start;
		public Vector3 end;

		public Gesture(Gestures type, Vector3 start, Vector3 end) {
			this.type = type;
			this.start = start;
			this.end = end;
		}
	}
	
	public enum Gestures {
		Tap,
		Swipe
	}

	public void OnPointerDown(PointerEventData data) {
		FireGesture(new Gesture(Gestures.Tap, data.position, data.position));
	}

	public void OnPointerUp(PointerEventData data) {
		if (Vector2.Distance(data.pressPosition, data.position) >= minSwipeDistance) {
			FireGesture(new Gesture(Gestures.Swipe, data.pressPosition, data.position));
		}
	}
	
	/// <summary>
	/// Listeners are optional; with none subscribed the gesture is dropped.
	/// </summary>
	public void FireGesture(Gesture gesture) {
		if (GestureMade != null) {
			GestureMade(gesture);
		}
	}
	
}
