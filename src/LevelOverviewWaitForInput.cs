/*
 * Ends the level overview sequence as soon as any axis input, jump release, held left mouse button
 * or touch is seen; gesture and mouse pad events are ignored.
 */
using UnityEngine;

public class LevelOverviewWaitForInput : InputController {

	public LevelOverviewManager levelOverviewManager;

	protected override void Update() {
		base.Update();
		
		// end sequence
		if (Vertical != 0f || Horizontal != 0f || Input.GetButtonUp("Jump") || Input.GetMouseButton(0) || Input.touches.Length > 0) {
			EndGameSequence();
		}
	}

	protected override void TouchGestureMade(TouchGesturesPad.Gesture gesture) {
	}
	
	protected override void MouseButtonClicked(MouseButtonsPad.MouseButtons button) {
	}

	private void EndGameSequence() {
		levelOverviewManager.StopSequence();
	}
}
