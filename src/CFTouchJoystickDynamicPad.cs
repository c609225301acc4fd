/*
 * Shows the joystick at a fixed anchor, mirrored if that setting is on, and keeps it there until
 * the first press. After that press, the base pad behaviour of hiding when idle and following the
 * touch takes over.
 */
using UnityEngine;

public class CFTouchJoystickDynamicPad : TouchJoystickDynamicPad {


	public Transform startPosition;
	public Transform startPositionMirrored;

	private bool disappearAllowed;


	// Use this for initialization
	protected void Start () {

		disappearAllowed = false;

		Vector3 pos = startPosition.position;
		Vector3 mirroredPos = startPositionMirrored.position;

		if (GameProgress.GetGlobalVariable<bool>("mirrorControls", false)) {
			pos = mirroredPos;
		}

		joystick.transform.position = pos;
		centerVisuals.position = pos;
	}

	public override void Update() {
		// Skipping the base Update keeps the idle joystick visible at its start spot, since the
		// base would hide it while nothing drags.
		if (!disappearAllowed) return;
		base.Update ();
	}
	
	public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData data) {
		if (!joystick.IsDragging) {
			disappearAllowed = true;
			// Hiding it here lets the base handler move it to the touch point and show it again.
			joystick.gameObject.SetActive(false);
		}

		base.OnPointerDown (data);
	}
}
