/*
 * Holds the input canvas controls and exposes the most recently awakened instance statically. On
 * its first enable, it multiplies the chosen UI elements' positions and sizes by the saved
 * SCREENSCALE preference.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class InputCanvas : MonoBehaviour {

	public static InputCanvas instance { get; private set; }

	[Header("Joysticks")]
	public TouchJoystick touchJoystick;
	public TouchJoystick mouseJoystick;

	[Header("Buttons")]
	[Space(8)]
	public MouseButtonsPad mouseButtonsPad;
	public TouchGesturesPad touchGesturesPad;

	[Header("Update for screen scale")]
	[Space(8)]
	public RectTransform[] scaleFactorUpdatePositions;
	public RectTransform[] scaleFactorUpdateScales;
	private bool scaleFactorUpdated;

	private void Awake() {
		instance = this;
	}

	private void OnEnable() {
		// This guard stops the scale from compounding on later enables; a scale of 1.5 applied
		// twice would give 2.25.
		if (scaleFactorUpdated) return;
		scaleFactorUpdated = true;

		float scale = PlayerPrefs.GetFloat("SCREENSCALE", 1f);
		foreach (RectTransform t in scaleFactorUpdatePositions) {
			t.anchoredPosition *= scale;
		}
		
		foreach (RectTransform t in scaleFactorUpdateScales) {
			t.localScale *= scale;
		}
	}
}
