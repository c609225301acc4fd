/*
 * A hidden object that lasts across scenes is created automatically at startup and polls the
 * joystick names to track whether a controller is present. The static Connected or Disconnected
 * event is raised only when that presence flips. Polling is turned off on mobile platforms, so
 * there ControllerPresent keeps the value it got in Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class Controllers : MonoBehaviour {

	public delegate void ControllerDelegate();
	public static event ControllerDelegate Connected;
	public static event ControllerDelegate Disconnected;
	public static bool ControllerPresent { get; private set; }
	public static float PresentCheckInterval { get; set; }
	private float previousCheckTime;

	[RuntimeInitializeOnLoadMethod]
	private static void Initialize() {
		GameObject go = new GameObject("_JoysticksManager");
		go.hideFlags = HideFlags.HideInHierarchy;
		go.AddComponent<Controllers>();
		DontDestroyOnLoad(go);
	}

	private void Awake() {
		ControllerPresent = CheckJoysticks();
		PresentCheckInterval = 0.5f;
	}

	private void Start() {
		previousCheckTime = Time.realtimeSinceStartup;

		if (Application.isMobilePlatform) {
			this.enabled = false;
		}
	}

	private void Update() {
		// only do checks at the specified interval, which by default is twice a second
		if (Time.realtimeSinceStartup - previousCheckTime >= Mathf.Max(PresentCheckInterval, Time.deltaTime)) {
			previousCheckTime = Time.realtimeSinceStartup;
			
			bool newState = CheckJoysticks();
			if (ControllerPresent != newState) {
				ControllerPresent = newState;
				
				// fire the events
				if (ControllerPresent && Connected != null)
					Connected();
				if (!ControllerPresent && Disconnected != null)
					Disconnected();
			}
		}
	}

	private bool CheckJoysticks() {
		bool present = false;
		foreach (var c in Input.GetJoystickNames()) {
			// Empty entries are skipped, so a list holding only empty names reports no controller.
			if (!string.IsNullOrEmpty(c)) {
				present = true;
				break;
			}
		}
		return present;
	}

}
