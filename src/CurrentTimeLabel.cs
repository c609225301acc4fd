/*
 * Counts elapsed play time each frame, writes whole seconds into the level's Time, and shows that
 * time as minutes and two-digit seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentTimeLabel : MonoBehaviour
{
	protected Text text;

	float timePassed = 0;

	protected virtual void Start()
	{
		text = GetComponentInChildren<Text>();

		GameLevelProgress.TimeChanged += HandleLevelTimeChanged;
		HandleLevelTimeChanged(0.0f, 0.0f);
	}

	void Update()
	{
		timePassed += Time.deltaTime;

		int intTimePassed = Mathf.FloorToInt (timePassed);
		// Time is written only when a new whole second has passed.
		if (intTimePassed > GameLevelProgress.Time)
		{
			GameLevelProgress.Time = intTimePassed;
		}
	}

	protected virtual void OnDestroy()
	{
		GameLevelProgress.TimeChanged -= HandleLevelTimeChanged;
	}

	protected virtual void HandleLevelTimeChanged(float prevValue, float newValue)
	{
		int passedTimeMinutes = Mathf.FloorToInt(newValue/60);
		// For 125, minutes is 2 and seconds is 5, which gives 2:05.
		int passedTimeSeconds = Mathf.CeilToInt(newValue - (passedTimeMinutes*60));

		text.text = string.Format("{0}:{1}", passedTimeMinutes.ToString("0"), passedTimeSeconds.ToString("00"));
	}
}
