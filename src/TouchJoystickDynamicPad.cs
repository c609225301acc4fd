using UnityEngine;

using UnityEngine.EventSystems;

/// <summary>
/// Floating joystick: it appears wherever the touch starts and hides when the touch ends.
/// </summary>
public class TouchJoystickDynamicPad : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

	public TouchJoystick joystick;
	public Transform centerVisuals;

	protected virtual void Reset() {
		this.joystick = GetComponentInChildren<TouchJoystick>();
	}
	
	/// <summary>
	/// Hides the stick and its visuals every frame while nothing is dragging it.
	/// </summary>
	public virtual void Update() {
		// when touch ended
		if (!this.joystick.IsDragging) {
			if (centerVisuals != null) {
				centerVisuals.gameObject.SetActive(false);
			}

			this.joystick.gameObject.SetActive(false);
		}
	}
	
	public virtual void OnPointerDown(PointerEventData data) {
		// when touch began
		if (!this.joystick.IsDragging) {
			Vector2 position;
			
			// get touch point
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				transform.root as RectTransform, // root needs a RectTransform as well
				data.position,
				null,
				out position
			);
			
			position = transform.root.TransformPoint(position);
			
			if (centerVisuals != null) {
				centerVisuals.position = position;
				centerVisuals.gameObject.SetActive(true);
			}

			// The stick is moved and activated before it is handed the press, so its OnEnable
			// takes this spot as its center.
			this.joystick.transform.position = position;
			this.joystick.gameObject.SetActive(true);

			this.joystick.OnPointerDown(data);
		}
	}
	
	public virtual void OnDrag(PointerEventData data) {
		// NOTE: in MOST cases data has the same pointerId as dragPointerId, but to be safe
		//       we check here to make sure the joystick is being dragged by the intended pointer
		if (joystick.DragPointerID == data.pointerId) {
			this.joystick.OnDrag(data);
		}
	}
	
	public virtual void OnPointerUp(UnityEngine.EventSystems.PointerEventData data) {
		// Forwards only the release of the owning pointer, so lifting another finger doesn't reset
		// the stick.
		if (this.joystick.DragPointerID == data.pointerId) {
			this.joystick.OnPointerUp(data);
		}
	}
	
}
