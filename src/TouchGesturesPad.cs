using UnityEngine;

using UnityEngine.EventSystems;

/// <summary>
/// Turns any pointer press on this UI element into a Tap gesture at the press position.
/// </summary>
public class TouchGesturesPad : MonoBehaviour, IPointerDownHandler {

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
		Tap
	}

	public void OnPointerDown(PointerEventData data) {
		FireGesture(new Gesture(Gestures.Tap, data.position, data.position));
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
