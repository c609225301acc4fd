/*
 * On start, moves the button to one of two anchors set in the inspector, using the mirrored one
 * when the saved mirrorControls setting is true.
 */
using UnityEngine;

public class CFTouchGestureButton : TouchGestureButton {

	public Transform startPosition;
	public Transform startPositionMirrored;

	[HideInInspector]
	public float iPadScale = 1f;

	// Use this for initialization
	protected void Start () {

		Vector3 pos = startPosition.position;
		Vector3 mirroredPos = startPositionMirrored.position;

		if (GameProgress.GetGlobalVariable<bool>("mirrorControls", false)) {
			pos = mirroredPos;
		}

		transform.position = pos;
	}
}
