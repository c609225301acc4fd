/*
 * Runs one level. Start wires the player's events: the cannon launch becomes LevelStarted, and the
 * landing leads to saving scores, computing a rank, tracking letters and choosing an end sequence.
 * On the four arenas with letter sets, a full set plus a target landing either plays a one-time
 * cutscene or shows the letters panel and then the results; everything else goes to results.
 * Static fields survive the scene switch into a cutscene, so the next Awake keeps the level
 * progress and Start restores the flag pickup and opens results. Pausing runs through
 * Time.timeScale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameLevelManager : MonoBehaviour
{
	/// <summary>
	/// True if the level manager is showing a cutscene.
	/// This bool stays active when switching to another level, because static variables are used
	/// </summary>
	private static bool showingCutscene = false;
	public static bool ShowingCutscene
	{
		get
		{
			return showingCutscene;
		}
	}

	/// <summary>
	/// True if the flag was picked up before showing a cutscene.
	/// This bool stays active when switching to another level, because static variables are used
	/// </summary>
	private static bool flagPickedUpBeforeCutscene;

	/// <summary>
	/// True if the tutorial was active when a cutscene was started.
	/// This bool stays active when switching to another level, because static variables are used
	/// </summary>
	private static bool tutorialActiveDuringCutscene;
	public static bool TutorialActiveDuringCutscene {
		get { return tutorialActiveDuringCutscene; }
	}

	/// <summary>
	/// Set in Awake, so the most recently awakened manager wins; GetLevelRank reads levelRanks
	/// through it.
	/// </summary>
	public static GameLevelManager Instance {get; private set;}

    public Player player;
	public GameViewHUD gameViewHUD;
	public EndGameHUD endGameHUD;
	public LetterCollectablesHUD lettersHUD;
	public GameObject countDown;
	public GameObject cannonFireButton;

	[System.Serializable]
	public class LevelScoreRanks {
		public CF_GameArenas level;
		public int[] scoreRanks;

		public LevelScoreRanks() {
			scoreRanks = new int[] { 500, 1000, 3000 };
		}
	}
	public LevelScoreRanks[] levelRanks;
	
	public event Action LevelStarted;
	public event Action LevelEnded;
	public event Action<bool> GamePaused;
	
	public bool GameStarted {get; private set;}
    public bool GameEnded { get; private set; }
	public bool pausedForFlag;

	protected virtual void Awake() {
		Instance = this;
        QualityFramerateManager.InitializeFrameRateManager();
	    // Progress is reset only on a fresh entry; when returning from a cutscene, the progress
	    // from before it is kept so the results can show it.
	    if (!showingCutscene) {
			GameLevelProgress.Reset ();
		}

		GameProgress.SetLoadedLevel (null);
        // AwakeEndLoad runs one frame later from inside this coroutine, after any mobile
        // resolution fallbacks are registered.
        StartCoroutine(OptimizeFramerate());
	}

    /// <summary>
    /// Destroys the loading panel one second later, and hides the input canvas and the cannon fire
    /// button.
    /// </summary>
    protected virtual void AwakeEndLoad() {
        LoadingPanel lp = IPanel.Find<LoadingPanel>();
        if (lp) {
            Destroy(lp.gameObject, 1);
        }

        if (InputCanvas.instance) {
            InputCanvas.instance.gameObject.SetActive(false);
        }
        cannonFireButton.SetActive(false);
    }

    protected virtual void Start() {
        player.FiredFromCannon += HandlePlayerFiredFromCannon;
        player.Collision.PreLanding += HandlePrePlayerLanding;
        player.Landed += HandlePlayerLanded;
        // The handlers above are attached before the player's root object is deactivated.
        player.transform.root.gameObject.SetActive(false);

        bool tutorial = false;
        if (TutorialManager.instance) {
            tutorial = TutorialManager.instance.enabled;
        }

        MixpanelEvents.StartLevel(GameLevel.Selected.Level, tutorial, UserProfile.Current.Character);

        // Returning from a cutscene: clear the flag, restore the flag pickup saved before the
        // cutscene, hide the level overview and open results right away with
        // EnableAllLetters(false).
        if (showingCutscene) {
            showingCutscene = false;
            FlagCollectable.PickedUp = flagPickedUpBeforeCutscene;
            flagPickedUpBeforeCutscene = false;

            LevelOverviewManager.instance.gameObject.SetActive(false);
            StartCoroutine(FireLevelEndEvent(0, () => {
                ResultsPanel resPanel = IPanel.Find<ResultsPanel>();
                resPanel.Activate();

                resPanel.EnableAllLetters(false);
            }));
        } else {
            // Only a fresh entry clears this, so after a cutscene it keeps the tutorial state
            // recorded when the cutscene began.
            tutorialActiveDuringCutscene = false;
        }
    }

    private IEnumerator OptimizeFramerate() {
        // On mobile, registers two fallbacks that drop rendering to 75% and 50% of the original
        // resolution, then starts analysis against 30.
        if (Application.isMobilePlatform) {
            QualityFramerateManager.AddFrameImprovingMethod(2, () => ReduceRenderResolution(0.75f));
            QualityFramerateManager.AddFrameImprovingMethod(1, () => ReduceRenderResolution(0.5f));
            QualityFramerateManager.AnalyseFrameRate(30);
        }
        yield return null;
        AwakeEndLoad();
    }

    /// <summary>
    /// Static and captured on the first reduction only, so every later call scales from the native
    /// size; e.g. 1920x1080 at 0.5 gives 960x540 even after an earlier 0.75 step.
    /// </summary>
    private static int originalScreenWidth, originalScreenHeight;
    private void ReduceRenderResolution(float percentage)
    {
        if (originalScreenWidth == 0) {
            originalScreenWidth = Screen.width;
            originalScreenHeight = Screen.height;
        }
        Screen.SetResolution((int)(originalScreenWidth * percentage),(int)(originalScreenHeight * percentage), true);

        Debug.LogError("[OPTIMIZATION] RESOLUTION IS NOW " + percentage + " / " + (int)(originalScreenWidth * percentage) + "x" + (int)(originalScreenHeight * percentage) + " FROM " + originalScreenWidth + "x" + originalScreenHeight);
    }

    private void HandlePrePlayerLanding(Collision collision) {
        // Hides the pause button just before the landing is handled.
        gameViewHUD.pauseButton.SetActive(false);
    }


	protected void OnDestroy() {
        // Restores normal time so that leaving the level while paused does not carry a frozen
        // timeScale into the next scene.
        Time.timeScale = 1f;
	}


	protected virtual void HandlePlayerFiredFromCannon (Player player)
	{
		if (LevelStarted != null)
			LevelStarted ();

        // Set after LevelStarted is raised; ResumeGame uses it to decide between the countdown and
        // an instant resume.
        GameStarted = true;
	}

	
	protected virtual void HandlePlayerLanded (Player player)
	{
        StartCoroutine(RunPlayerLanded(player));
	}

    protected virtual IEnumerator RunPlayerLanded(Player player) {
        // Waits one frame before it reads GameLevelProgress, saves the highscore and best values,
        // ranks the score and picks the end sequence.
        yield return null;

        float levelEndDelay = 4;

		Debug.LogWarning ("Save correct values in the highscore");
        GameProgress.SetLoadedLevel(null);
        GameProgress.HighscoreLevelAdd(GameLevelProgress.Score, 3, GameLevel.Selected.Level.ToString(), "name", UserProfile.Current.Name, "email", UserProfile.Current.Email, "char", ((int)UserProfile.Current.Character).ToString(), "time", ((int)GameLevelProgress.Time).ToString(), "alt", ((int)GameLevelProgress.Altitude).ToString());

        GameLevel lvl = GameLevel.Selected;
        lvl.BestScore = GameLevelProgress.Score;
        lvl.BestTime = (int) GameLevelProgress.Time;
        lvl.BestAltitude = (int)GameLevelProgress.Altitude;
        int rank = 0;
        // Later thresholds overwrite earlier ones, so the result is the highest index reached plus
        // one; if no entry matches the level, the rank stays 0.
        foreach (LevelScoreRanks lsr in levelRanks) {
            if (lsr.level == lvl.Level) {
                for (int i = 0; i < lsr.scoreRanks.Length; i++) {
                    if (GameLevelProgress.Score >= lsr.scoreRanks[i]) {
                        rank = i + 1;
                    }
                }
            }
        }
        lvl.BestRank = rank;

        Type collEnumType = null;
        // The next arena in enum order; it is marked newly unlocked only on the path that plays
        // the cutscene for the first time.
        CF_GameArenas levelToUnlock = GameLevel.Selected.Level + 1;
        Cutscenes cutsceneToPlay = Cutscenes.Intro;
        switch (GameLevel.Selected.Level) {
            case CF_GameArenas.SpanishArena :
                collEnumType = typeof (CF_LettersCollectables_SpanishArena);
                cutsceneToPlay = Cutscenes.SpanishArenaFinished;
                break;
            case CF_GameArenas.BlackForest :
                collEnumType = typeof (CF_LettersCollectables_BlackForest);
                cutsceneToPlay = Cutscenes.BlackForestFinished;
                break;
            case CF_GameArenas.SwissAlps :
                collEnumType = typeof (CF_LettersCollectables_SwissAlps);
                cutsceneToPlay = Cutscenes.SwissAlpsFinished;
                break;
            case CF_GameArenas.Paris :
                collEnumType = typeof (CF_LettersCollectables_Paris);
                cutsceneToPlay = Cutscenes.ParisFinished;
                break;
            // Only the four arenas here have letter sets. Any other level (Infinite) has no letters
            // and no cutscene, and goes straight to the results.
            default :
                MixpanelEvents.EndLevel(GameLevelProgress.Score, GameLevelProgress.Altitude, rank, new string[0]);
                StartCoroutine (FireLevelEndEvent(levelEndDelay, () => IPanel.Find<ResultsPanel>().Activate()));
                yield break;
        }

        string[] collNames = Enum.GetNames(collEnumType);
        if (!GameLevelProgress.LandedOnTarget) {
            // player did not land on the landing target, reset collected letters from this level
            GameLevelProgress.ClearCollected(collEnumType.ToString());
            if (lettersHUD) {
                lettersHUD.LoseAllLetters();
            }
        }

        // One slot per letter: "-" when missing, the letter's enum name when collected. E.g. with
        // five letters and indices 0 and 2 collected, the list is names[0], "-", names[2], "-",
        // "-".
        List<string> collectedLetters = new List<string>();
        for (int i = 0; i < collNames.Length; i++) {
            collectedLetters.Add("-");
        }
        foreach (var p in GameLevelProgress.CollectedCollectables) {
            if (p.Key.ToString() == collEnumType.Name) {
                foreach (int l in p.Value) {
                    collectedLetters[l] = collNames[l];
                }
            }
        }

        // The reported stars are the stored rank, the stars the results light.
        MixpanelEvents.EndLevel(GameLevelProgress.Score, GameLevelProgress.Altitude, rank, collectedLetters.ToArray());

        // The set counts as complete when the stored count equals the number of enum names; if
        // several keys match, the last one decides.
        bool lettersCollected = false;
        foreach (var o in GameLevelProgress.CollectedCollectables) {
            if (o.Key.ToString() == collEnumType.Name) {
                lettersCollected = o.Value.Count == collNames.Length;
            }
        }

        // The first completion unlocks the next arena, marks the cutscene as shown and, once the
        // letters panel closes, records state in the statics and plays the cutscene. Later
        // completions show the letters panel and then the results.
        if (lettersCollected && GameLevelProgress.LandedOnTarget) {
            bool cutsceneShown = false;
            if (cutsceneToPlay != Cutscenes.Intro) {
                cutsceneShown = GameProgress.GetVariable<bool>(CF_GameProgression.CutsceneShown + cutsceneToPlay.ToString(), false);
            }

            if (!cutsceneShown) {
                GameProgress.SetVariable(CF_GameProgression.UnlockedState + levelToUnlock.ToString(), (float)UnlockedStates.NewlyUnlocked);
                if (!cutsceneShown) {
                    GameProgress.SetVariable(CF_GameProgression.CutsceneShown + cutsceneToPlay.ToString(), true);
                }

                StartCoroutine(RunLettersCollectedAnimation(levelEndDelay, () => {
                    // Start reads these statics when the level loads again after the cutscene.
                    showingCutscene = true;
                    flagPickedUpBeforeCutscene = FlagCollectable.PickedUp;
                    tutorialActiveDuringCutscene = TutorialManager.instance && TutorialManager.instance.enabled;

                    CutsceneManager.PlayCutscene(cutsceneToPlay);

                }));
            } else {
                StartCoroutine(RunLettersCollectedAnimation(levelEndDelay, () => {
                    LettersCollectedPanel lcPanel = IPanel.Find<LettersCollectedPanel>();
                    lcPanel.toggleGameObjectState = true;
                    lcPanel.gameObject.SetActive(false);

                    ResultsPanel resPanel = IPanel.Find<ResultsPanel>();
                    resPanel.Activate();
                }));
            }
        } else {
            // Letters missing or the target missed: results open after the delay.
            StartCoroutine (FireLevelEndEvent(levelEndDelay, () => {
                ResultsPanel resPanel = IPanel.Find<ResultsPanel>();
                resPanel.Activate();
            }));
        }
	}

    /// <summary>
    /// Always yields at least one frame, even with delay 0. It counts the delay in real time so it
    /// still passes while timeScale is 0. It then sets GameEnded, raises LevelEnded and runs the
    /// callback.
    /// </summary>
    private IEnumerator FireLevelEndEvent(float delay, Action finished = null) {
        yield return null;

        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < delay) {
            yield return null;
        }

        GameEnded = true;

        if (null != LevelEnded) {
            LevelEnded();
        }

        if (finished != null)   finished();
    }

    /// <summary>
    /// Waits the delay in scaled time, ends the level at once, then opens the letters panel and
    /// runs the callback when that panel deactivates.
    /// </summary>
    private IEnumerator RunLettersCollectedAnimation(float delay, Action finished = null) {
        yield return new WaitForSeconds(delay);
        StartCoroutine(FireLevelEndEvent(0, null));
        
        LettersCollectedPanel panel = IPanel.Find<LettersCollectedPanel>();
        panel.OnDeactivated += (a) => {
            if (finished != null)   finished();
        };
        panel.Activate();

        // Set after Activate. On the path without a cutscene, the callback sets it back to true
        // and hides the panel itself.
        panel.toggleGameObjectState = false;
    }

	/// <summary>
	/// Any timeScale at or below zero counts as paused, including pauses set somewhere other than
	/// PauseGame.
	/// </summary>
	public bool IsPaused {
		get {
			return Time.timeScale <= 0f;
		}
	}

	/// <summary>
	/// Ignored once the level has ended or while a loading panel exists. With withScreen false, the
	/// game pauses without showing the pause menu.
	/// </summary>
	public virtual void PauseGame(bool withScreen = true) {
        if (GameEnded) {
            return;
        }
		if(IPanel.Find<LoadingPanel> () != null)
			return;

		// game playing, now pausing
		Time.timeScale = 0f;
		
		if (null != GamePaused)
			GamePaused(true);
		
		if (withScreen)
			GamePauseScreen.Show(() => { ResumeGame(); });

        AudioManager.PauseWind();
	}
	
	/// <summary>
	/// After launch, this only activates the countdown object and leaves timeScale at 0. Before
	/// launch it resumes at once and raises GamePaused(false).
	/// </summary>
	public virtual void ResumeGame() {
        if (GameEnded) {
            return;
        }
		if(IPanel.Find<LoadingPanel> () != null)
			return;

		if (GameStarted)
		{
			countDown.SetActive(true);
		}
		else
		{
			Time.timeScale = 1f;
			
			DisablePause();
		}

        AudioManager.UnPauseWind();
	}
	
	public void DisablePause() {
		if (null != GamePaused)
			GamePaused(false);
	}

    /// <summary>
    /// Uses the same threshold rule as the landing rank, read through Instance and applied to the
    /// current score.
    /// </summary>
    public int GetLevelRank() {
        int score = GameLevelProgress.Score;
        int rank = 0;
        foreach (var r in Instance.levelRanks) {
            if (r.level == GameLevel.Selected.Level) {
                for (int i = 0; i < r.scoreRanks.Length; i++)
                {
                    if (score >= r.scoreRanks[i]) {
                        rank = i + 1;
                    }
                }
            }
        }
        return rank;
    }

}
