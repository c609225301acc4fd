/*
 * Shows the level's altitude as whole meters with a localized unit suffix, and updates it whenever
 * the altitude changed event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentAltitudeLabel : MonoBehaviour
{
	protected Text text;

	protected virtual void Start()
	{
		text = GetComponentInChildren<Text>();

		GameLevelProgress.AltitudeChanged += HandleAltitudeChanged;
		// Called once with zero so the label reads 0 plus the suffix before the first change.
		HandleAltitudeChanged(0, 0);
	}

	protected virtual void OnDestroy()
	{
		GameLevelProgress.AltitudeChanged -= HandleAltitudeChanged;
	}

	protected virtual void HandleAltitudeChanged(float prevValue, float newValue)
	{		
		// For example, 12.9 floors to 12.
		text.text = string.Format("{0}{1}", Mathf.FloorToInt(newValue).ToString(), I2.Loc.ScriptLocalization.Get("Meters Acronym"));
	}
}
