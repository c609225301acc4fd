/*
 * On-screen joystick that follows one pointer at a time, keeps the knob within movementRange of
 * its rest spot on the allowed axes, and exposes Horizontal and Vertical in -1 to 1. The pointer
 * id taken on press locks the joystick until that same pointer is released. The release snaps the
 * knob back and updates the axes. The rest spot is read again from localPosition on every enable,
 * so the knob must be at rest when enabled.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class TouchJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

	#region vars

	const int InvalidDragPointerID = -1000;

	public enum AxisOption {
		Both,
		OnlyHorizontal,
		OnlyVertical
	}
	
	public AxisOption axisOption;
	public int movementRange = 50;
	
	private Vector3 centerPosition;
	
	#endregion

	#region events & properties

	public float Horizontal { get; private set; }
	public float Vertical { get; private set; }
	
	public bool UseHorizontal {
		get { return axisOption == AxisOption.Both || axisOption == AxisOption.OnlyHorizontal; }
	}
	
	public bool UseVertical {
		get { return axisOption == AxisOption.Both || axisOption == AxisOption.OnlyVertical; }
	}

	public bool IsDragging {
		get { return DragPointerID != InvalidDragPointerID; }
	}

	public int DragPointerID { get; private set; }

	#endregion

	#region builtin callbacks

	private void Awake() {
		OnEnable();
	}

	public void OnEnable() {
		this.centerPosition = transform.localPosition;
		this.DragPointerID = InvalidDragPointerID;
	}

	#endregion

	#region interface implementations
	
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data) {
		// A second finger pressing while another drags is ignored.
		if (!this.IsDragging) {
			this.DragPointerID = data.pointerId;
		}
	}
	
	public void OnDrag(UnityEngine.EventSystems.PointerEventData data) {
		if (data.pointerId != this.DragPointerID) {
			return;
		}
		
		Vector2 position;
		
		// get touch point
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			transform.root as RectTransform, // root needs a RectTransform as well
			data.position,
			null,
			out position
		);
		
		// Converting back to world space puts the knob under the finger before it is limited
		// below.
		position = transform.root.TransformPoint(position);

		transform.position = position;
		
		// get position relative to center of joystick
		position = transform.localPosition;
		Vector3 delta = Vector3.zero;
		
		if (this.UseHorizontal) {
			delta.x = position.x - this.centerPosition.x;
		}
		
		if (this.UseVertical) {
			delta.y = position.y - this.centerPosition.y;
		}

		Vector3 newPos = this.centerPosition + delta;
		Vector3 direction = (newPos - this.centerPosition).normalized;
		// The knob is held inside a circle of radius movementRange. With range 50, a delta of (30,
		// 40) stays as it is, and (60, 80) becomes (30, 40).
		float mag = Mathf.Min(delta.magnitude, this.movementRange);
		newPos = this.centerPosition + (direction * mag);
			
		transform.localPosition = newPos;
		
		this.UpdateAxes(newPos);
	}
	
	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData data) {
		if (this.DragPointerID == data.pointerId) {
			this.DragPointerID = InvalidDragPointerID;
			
			transform.localPosition = this.centerPosition;
			this.UpdateAxes(this.centerPosition);
		}
	}
	
	#endregion
	
	#region functions
	
	public void UpdateAxes(Vector3 position) {
		// Each axis value is the offset divided by the range. A knob at center + (25, -50) with
		// range 50 gives Horizontal 0.5 and Vertical -1.
		Vector3 p = this.centerPosition - position;
		p.y = -p.y;
		
		if (p != Vector3.zero) {
			p /= this.movementRange;
		}

		// An axis that is not in use keeps its previous value and is not zeroed.
		if (this.UseHorizontal) {
			this.Horizontal = Mathf.Clamp(-p.x, -1.0f, 1.0f);
		}

		if (this.UseVertical) {
			this.Vertical = Mathf.Clamp(p.y, -1.0f, 1.0f);
		}
	}
	
	#endregion

}
