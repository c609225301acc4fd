/*
 * Sets the CanvasScaler's reference resolution on Awake. On desktop it is 1920x1080; on a mobile
 * platform it uses the chosen mobile width and height. Reset sets matchWidthOrHeight to 1, so
 * scaling follows height.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
[ExecuteInEditMode]
public class MobileCanvasScaler : MonoBehaviour
{
	public CanvasScaleWidths scaleWidthOnMobile;
	public CanvasScaleHeights scaleHeightOnMobile = CanvasScaleHeights.MobileDefault;

	void Awake()
	{
		// Because of ExecuteInEditMode, this also runs in the editor, and it is skipped when the
		// component is disabled.
		if (enabled)
		{
			UpdateCanvasScaler();
		}
	}

	public bool updateInEditor = true;

	void Reset()
	{
		GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
	}

	void UpdateCanvasScaler(bool mobileCheck = true)
	{
		var canvasScaler = GetComponent<CanvasScaler>();
		var res = canvasScaler.referenceResolution;

		res.y = ConvertCanvasScaleHeightsToInt(CanvasScaleHeights.Standalone);
		// Passing false forces the mobile values whatever the platform.
		if(!mobileCheck || Application.isMobilePlatform)
			res.y = ConvertCanvasScaleHeightsToInt(scaleHeightOnMobile);

		res.x = ConvertCanvasScaleWidthsToInt(CanvasScaleWidths.Standalone);
		if(!mobileCheck || Application.isMobilePlatform)
			res.x = ConvertCanvasScaleWidthsToInt(scaleWidthOnMobile);


		canvasScaler.referenceResolution = res;
	}

	protected static int ConvertCanvasScaleHeightsToInt(CanvasScaleHeights height)
	{
		switch (height)
		{
			case CanvasScaleHeights.Standalone:
				return 1080;
			// MobileDefault gives a height of 600, so a mobile canvas with the default height is
			// 600 tall.
			case CanvasScaleHeights.MobileDefault:
				return 600;
		}
		// Any enum value not handled above throws.
		throw new System.ArgumentOutOfRangeException("height");
	}

	protected static int ConvertCanvasScaleWidthsToInt(CanvasScaleWidths width)
	{
		switch (width)
		{
			case CanvasScaleWidths.Standalone:
				return 1920;
			// Both width options map to 1920, so only the height differs between platforms.
			case CanvasScaleWidths.MobileDefault:
				return 1920;
		}
		throw new System.ArgumentOutOfRangeException("width");
	}
}
