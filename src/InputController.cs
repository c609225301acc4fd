using UnityEngine;

/// <summary>
/// Sets Horizontal and Vertical afresh every frame from the movement axes and the on-screen
/// joysticks, and passes the input canvas's taps and clicks on to subclasses while enabled.
/// </summary>
public class InputController : MonoBehaviour
{
	private InputCanvas inputCanvas;

	public float Horizontal { get; set; }
	public float Vertical { get; set; }

	public float HorizontalScale { get; set; }
	public float VerticalScale { get; set; }

	protected virtual void Awake()
	{
		HorizontalScale = 1f;
		VerticalScale = 1f;
	}

	protected virtual void Update()
	{
		ListenTo(InputCanvas.instance);

		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");

		// A joystick adds to the axes only while it is dragged, so at rest both read exactly 0.
		if (inputCanvas)
		{
			foreach (TouchJoystick joystick in new TouchJoystick[] { inputCanvas.touchJoystick, inputCanvas.mouseJoystick })
			{
				if (joystick && joystick.IsDragging)
				{
					horizontal += joystick.Horizontal;
					vertical += joystick.Vertical;
				}
			}
		}

		Horizontal = Mathf.Clamp(horizontal, -1f, 1f) * HorizontalScale;
		Vertical = Mathf.Clamp(vertical, -1f, 1f) * VerticalScale;
	}

	protected virtual void OnDisable()
	{
		ListenTo(null);
	}

	// The canvas may be made after this controller (it lives in another scene), so Update follows it.
	private void ListenTo(InputCanvas canvas)
	{
		if (canvas == inputCanvas)
			return;

		if (inputCanvas)
		{
			if (inputCanvas.touchGesturesPad)
				inputCanvas.touchGesturesPad.GestureMade -= TouchGestureMade;
			if (inputCanvas.mouseButtonsPad)
				inputCanvas.mouseButtonsPad.MouseButtonClick -= MouseButtonClicked;
		}

		inputCanvas = canvas;

		if (inputCanvas)
		{
			if (inputCanvas.touchGesturesPad)
				inputCanvas.touchGesturesPad.GestureMade += TouchGestureMade;
			if (inputCanvas.mouseButtonsPad)
				inputCanvas.mouseButtonsPad.MouseButtonClick += MouseButtonClicked;
		}
	}

	protected virtual void TouchGestureMade(TouchGesturesPad.Gesture gesture)
	{
	}

	protected virtual void MouseButtonClicked(MouseButtonsPad.MouseButtons button)
	{
	}
}
