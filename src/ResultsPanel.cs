/*
 * Fills in the end-of-level results screen from the level's progress data when it is activated:
 * time, score, altitude, star rank, flag and landing target, collected letters and the player's
 * character. A full star rank may unlock the next character, and then the tutorial message waits
 * until the unlock panel closes; otherwise it is shown at once. It also shows an email reminder
 * pop-up that can be turned off per save slot. Its buttons reload the scene, open the leaderboards
 * over this panel or go back to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResultsPanel : IPanel
{
	//--------------------------------------------------
	// References
	//--------------------------------------------------
	public Text scoreText;
	public Text timeText;
	public Text altitudeText;
	public Toggle[] stars;
	public Toggle flagToggle;
	public Toggle landingTargetToggle;

	[Space(8)]
	public LetterCollectablesHUD lettersHud;
	public CharacterInGUI charInGUI;
	public UnlockedPanel charUnlockPanel;

	[Space(8)]
	public IPanel noValidEmailPopUp;
	public Toggle noValidEmailToggle;

	//--------------------------------------------------

	private bool showTutorialMessage = true;

	//--------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		noValidEmailPopUp.Deactivate();

		lettersHud.gameObject.SetActive(false);
		charUnlockPanel.Deactivate();
	}

	protected override void Start()
	{
		base.Start();
		// The panel starts hidden and is shown later through Activate.
		Deactivate();
	}

	public override void Activate ()
	{
		if(InputCanvas.instance)
			InputCanvas.instance.gameObject.SetActive(false);

		// True when a tutorial manager exists and is enabled, otherwise falls back to the cutscene
		// tutorial flag.
		showTutorialMessage = (TutorialManager.instance && TutorialManager.instance.enabled);
		if(!showTutorialMessage) showTutorialMessage = GameLevelManager.TutorialActiveDuringCutscene;

		base.Activate();

		// The pop-up appears when the email is missing or at most four characters long, unless the
		// player ticked the opt-out saved in this slot.
		if(string.IsNullOrEmpty(UserProfile.Current.Email) || UserProfile.Current.Email.Length <= 4)
		{
			if(!GameProgress.GetVariable<bool>("dontShowEmailPopup", false, SaveDepth.Slot))
			{
				if (EventSystem.current != null)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}

				noValidEmailPopUp.Activate();
			}
		}

		int time = (int)GameLevelProgress.Time;
		// Minutes and zero-padded seconds, e.g. 125 seconds gives 2:05.
		timeText.text = string.Format("{0}:{1}", Mathf.FloorToInt(time/60f).ToString("0"), Mathf.FloorToInt(time%60).ToString("00"));

		scoreText.text = GameLevelProgress.Score.ToString();

		altitudeText.text = string.Format("{0}{1}", (int)GameLevelProgress.Altitude, I2.Loc.ScriptLocalization.Get("Meters Acronym"));

		int rank = GameLevelManager.Instance.GetLevelRank();
		for(int i = 0; i < stars.Length; i++)
		{
			// Star i is lit when rank exceeds i, so rank 2 with three stars lights the first two.
			stars[i].isOn = (rank > i);
		}

		flagToggle.isOn = FlagCollectable.PickedUp;
		landingTargetToggle.isOn = GameLevelProgress.LandedOnTarget;

		lettersHud.gameObject.SetActive(true);
		// Runs the HUD's Start right away, then disables the component so it stops updating.
		lettersHud.SendMessage("Start");
		lettersHud.enabled = false;

		CF_CharacterAnimations animation = rank > 0 ? CF_CharacterAnimations.DownToUpSuccess : CF_CharacterAnimations.DownToUpIdle;
		charInGUI.startAnimation = animation;
		charInGUI.SetupCharacter(UserProfile.Current.Character);

		Renderer[] renderers = charInGUI.player.Character.gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			r.gameObject.layer = this.gameObject.layer;
		}

		// A full rank makes the character whose enum value is the selected level plus one
		// available, but only while it is still locked; the unlock panel opens after two seconds
		// and the tutorial check runs when it closes.
		if(rank == stars.Length)
		{
			CF_Characters unlockableCharacter = (CF_Characters)((int)GameLevel.Selected.Level+1);

			UnlockedStates unlockableState = (UnlockedStates)GameProgress.GetVariable<int>(CF_GameProgression.UnlockedState.ToString()+unlockableCharacter.ToString(), (int)UnlockedStates.Locked, SaveDepth.Slot);
			if(unlockableState == UnlockedStates.Locked)
			{
				GameProgress.SetVariable(CF_GameProgression.UnlockedState.ToString()+unlockableCharacter.ToString(), (float)UnlockedStates.Available, SaveDepth.Slot);

				charUnlockPanel.UnlocksCharacter = true;
				charUnlockPanel.Invoke("Activate", 2.0f);
				charUnlockPanel.OnDeactivated += (IPanel a) => {
					CheckTutorial();
				};
			}
		}
		else
		{
			CheckTutorial();
		}
	}

	private void CheckTutorial()
	{
		if(showTutorialMessage)
		{
			TutorialManager.instance.ShowTutorialMessage(TutorialManager.Step.VII_TotalScore);
		}
	}

	//--------------------------------------------------
	// Letters
	//--------------------------------------------------
	public void EnableAllLetters(bool animated)
	{
		lettersHud.animateCollectedLetters = animated;

		for(int i = 0; i < lettersHud.LettersCount; i++)
		{
			lettersHud.CollectLetter(i);
		}
	}

	//--------------------------------------------------

	public void Button_Replay()
	{
		SceneLoader.ReloadScene();
	}

	public void Button_Leaderboards()
	{
		CanvasGroup cg = base.GetComponent<CanvasGroup>();
		cg.interactable = false;
		cg.alpha = 0;
		
		LeaderboardsPanel panel = IPanel.Find<LeaderboardsPanel>();
		panel.Activate();
		panel.OnDeactivated += LeaderboardPanelDeactivated;
	}

	private void LeaderboardPanelDeactivated(IPanel panel)
	{
		// Unsubscribes first so the handler runs once for each time the leaderboards are opened.
		panel.OnDeactivated -= LeaderboardPanelDeactivated;
		CanvasGroup cg = base.GetComponent<CanvasGroup>();
		cg.interactable = true;
		cg.alpha = 1;
	}

	public void Button_CharSelection()
	{
		MainMenuPanel.PreferredPanel = "charselect";
		SceneLoader.LoadScene(SceneLoader.MainScene);
	}

	public void Button_LevelSelection()
	{
		MainMenuPanel.PreferredPanel = "levelselect";
		SceneLoader.LoadScene(SceneLoader.MainScene);
	}

	public void Button_CloseEmailPopUp()
	{
		if(noValidEmailToggle.isOn)
		{
			GameProgress.SetVariable("dontShowEmailPopup", true, SaveDepth.Slot);
		}

		noValidEmailPopUp.Deactivate();

		EventSystem.current.SetSelectedGameObject(null);

		NonPointerNavigationChecker.Refresh();
	}
}
