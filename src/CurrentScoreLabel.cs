/*
 * Animates the shown score from its previous value to its new value over updateTime seconds, using
 * an iTween value tween whose progress drives UpdateScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentScoreLabel : MonoBehaviour
{
	protected Text text;

	protected int currentScore;
	protected int targetScore;
	
	public string textFormat = "0000";
	public float updateTime = 1f;
	public int textRound = 10;

	protected virtual void Start()
	{
		text = GetComponentInChildren<Text>();

		GameLevelProgress.ScoreChanged += HandleLevelScoreChanged;

		currentScore = 0;
		targetScore = 0;

		UpdateScore(0f);
	}

	protected virtual void OnDestroy()
	{
		GameLevelProgress.ScoreChanged -= HandleLevelScoreChanged;
	}

	protected virtual void HandleLevelScoreChanged(int prevValue, int newValue)
	{
		if(newValue != prevValue)
		{
			currentScore = prevValue;
			targetScore = newValue;

			// The tween sends 0 to 1 to UpdateScore by name, so the method name must match this
			// string.
			iTween.ValueTo(gameObject,
				iTween.Hash("time", updateTime,
					"from", 0f,
					"to", 1f,
					"onupdate", "UpdateScore",
					"easetype", iTween.EaseType.linear));
		}
	}

	protected void UpdateScore (float percentage)
	{
		// Example: from 120 to 380 at 0.5 gives 120+130=250. With textRound 10, a value of 257
		// would become 250, which formats as 0250.
		int valueToUse = currentScore + (int)((targetScore - currentScore) *percentage);
		if(textRound > 0)
			valueToUse -= valueToUse % textRound;
		
		text.text = Mathf.FloorToInt(valueToUse).ToString(textFormat);
	}
}
