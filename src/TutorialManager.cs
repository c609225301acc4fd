using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Runs the tutorial of a profile's first plays: enabled while the last step has not been closed
/// yet. A message shows until its button closes it.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public enum Step
	{
		I_Cannon,
		II_Flight,
		III_Tricks,
		IV_Boosts,
		V_Collectables,
		VI_Landing,
		VII_TotalScore
	}

	public static TutorialManager instance;

	public event Action<Step> StepShown;

	[SerializeField]
	private GameObject messageBox;
	[SerializeField]
	private Text messageText;

	private Step currentStep;

	public bool IsActivated
	{
		get { return messageBox.activeSelf; }
	}

	void Awake()
	{
		instance = this;
		enabled = !GameProgress.GetVariable<bool>("TutorialFinished", false);
		messageBox.SetActive(false);
	}

	public void ShowTutorialMessage(Step step)
	{
		currentStep = step;
		messageText.text = ScriptLocalization.Get("Tutorial " + step);
		messageBox.SetActive(true);

		if (StepShown != null)
			StepShown(step);
	}

	public void Button_Close()
	{
		messageBox.SetActive(false);

		if (currentStep == Step.VII_TotalScore)
		{
			GameProgress.SetVariable("TutorialFinished", true);
			enabled = false;
		}
	}
}
