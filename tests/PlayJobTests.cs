// The in-game jobs played as the program joins them: menu to arena, camera tour, aiming and firing, flight,
// pick-ups, boosts and bounces, landing and level end, pause, audio, tutorial and the touch pads.
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class PlayJobTests : GameTest
{
	/// <summary>
	/// The collectable-type name passed to HasCollected for the SpanishArena letters.
	/// </summary>
	const string Letters = "CF_LettersCollectables_SpanishArena";

	// Starts the program, opens the first arena with the free character from the menu and waits for its camera tour.
	Cannon EnterArena(bool mobile = false)
	{
		StartGame(mobile);
		Host.Step();
		Assert.True(Host.Click("PlayButton"));
		Host.Step();
		Assert.True(Host.Click("SpanishArena"));
		Host.Run(2.5f);
		Assert.True(Host.Click("Cannonball"));
		// The cannon and the tour manager both have to exist; the wait gives up after 15 s.
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<Cannon>() != null && LevelOverviewManager.instance, 15));
		return Object.FindObjectOfType<Cannon>();
	}

	static void Press(string button)
	{
		Host.SetButton(button, true);
		Host.Step();
		Host.SetButton(button, false);
		Host.Step();
	}

	// Skips the tour if it runs, waits for aiming, fires with Jump and waits until the player is steered.
	static Player Launch(Cannon cannon)
	{
		// The first Jump ends the tour; when the tour has already ended, this press is skipped.
		if (LevelOverviewManager.instance.gameObject.activeSelf) Press("Jump");
		// Aiming input must be on before the second Jump, which fires; player steering follows
		// within 2 s.
		Assert.True(Host.RunUntil(() => cannon.Input.enabled, 3));
		Press("Jump");
		Assert.True(Host.RunUntil(() => Scenes.ScenePlayer.Input.enabled, 2));
		return Scenes.ScenePlayer;
	}

	// Skips the tour, turns the cannon with the Horizontal axis for the given time, then launches.
	static Player LaunchTurned(Cannon cannon, float horizontal, float seconds)
	{
		// Unlike Launch, this press is unconditional, so the tour is expected to be running;
		// Launch then sees it inactive and presses only to fire.
		Press("Jump");
		Assert.True(Host.RunUntil(() => cannon.Input.enabled, 3));
		Host.SetAxis("Horizontal", horizontal);
		Host.Run(seconds);
		// The axis is zeroed before firing, so the turn doesn't carry into flight.
		Host.SetAxis("Horizontal", 0);
		return Launch(cannon);
	}

	[Fact]
	public void LevelStartDropsTheLoadingPanelEndsTheTourOnInputAndMovesTheCannonCameraBeforeAiming()
	{
		Cannon cannon = EnterArena();
		GameObject tour = LevelOverviewManager.instance.gameObject;
		Transform camera = cannon.cannonCamera.transform;
		Vector3 placed = camera.position;
		Assert.NotNull(IPanel.Find<LoadingPanel>());
		Host.Run(1.5f);
		// The loading panel is present on entry and gone after 1.5 s.
		Assert.Null(IPanel.Find<LoadingPanel>());
		Assert.True(tour.activeSelf);
		Assert.False(cannon.Input.enabled);
		Press("Jump");
		Assert.False(tour.activeSelf);
		// Ending the tour puts the cannon camera at startPosition, above where it was placed.
		Assert.True(camera.position == cannon.startPosition.position);
		Host.Run(0.75f);
		// 0.75 s later the camera is on its way down, at least a unit away from either end; aiming
		// waits until it is back at its placed position.
		Assert.InRange(camera.position.y, placed.y + 1, cannon.startPosition.position.y - 1);
		Assert.False(cannon.Input.enabled);
		Assert.True(Host.RunUntil(() => cannon.Input.enabled, 2));
		Assert.True(camera.position == placed);
		Assert.True(cannon.Transform.enabled && GameLevelManager.Instance.cannonFireButton.activeSelf);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void AxesTurnTheCannonWithinItsLimitsAndJumpReleaseLaunchesThePlayerAtTheCannonSpeed()
	{
		Cannon cannon = EnterArena();
		Press("Jump");
		Assert.True(Host.RunUntil(() => cannon.Input.enabled, 3));
		Transform barrel = cannon.Transform.cannonBarrelPivot;
		Host.SetAxis("Horizontal", 1);
		Host.Run(0.5f);
		// Half a second of full Horizontal gives about 20°, around 40° per second; the total is
		// capped at 60°.
		Assert.InRange(cannon.cachedTransform.localEulerAngles.y, 18, 21);
		Host.Run(2);
		Assert.Equal(60, cannon.cachedTransform.localEulerAngles.y, 1);
		Host.SetAxis("Horizontal", 0);
		Host.SetAxis("Vertical", 1);
		Host.Run(2);
		// The barrel stops at 10 raising it and at 315, that is −45, lowering it.
		Assert.Equal(10, barrel.localEulerAngles.x, 1);
		Host.SetAxis("Vertical", -1);
		Host.Run(3);
		Assert.Equal(315, barrel.localEulerAngles.x, 1);
		Host.SetAxis("Vertical", 0);

		Player player = Scenes.ScenePlayer;
		Transform muzzle = cannon.Transform.playerPosition;
		Host.SetButton("Jump", true);
		Host.Step(3);
		// Holding Jump for three frames does not fire; the release does.
		Assert.True(cannon.Input.enabled);
		Host.SetButton("Jump", false);
		Host.Step();
		Assert.False(cannon.Input.enabled);
		// The launch speed is the speed cap.
		Assert.Equal(player.Transform.SpeedCap, player.Transform.CurrentSpeed);
		Assert.True(Host.RunUntil(() => GameLevelManager.Instance.GameStarted, 1));
		Assert.True(player.cachedTransform.position == muzzle.position);
		Assert.True(Quaternion.Angle(player.cachedTransform.rotation, muzzle.rotation) < 1);
		Host.Run(0.25f);
		Vector3 flown = player.cachedTransform.position - muzzle.position;
		// In 0.25 s the player covers 4 to 5.5 units along the muzzle's forward, so about 16 to 22
		// units per second.
		Assert.True(Vector3.Angle(flown, muzzle.forward) < 10);
		Assert.InRange(flown.magnitude, 4, 5.5f);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void FlightTradesPitchForSpeedRecordsAltitudeAndScoresASalto()
	{
		Player player = LaunchTurned(EnterArena(), 1, 2);
		Host.Run(0.5f);
		float level = player.Transform.CurrentSpeed;
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		float down = player.Transform.CurrentSpeed;
		Host.SetAxis("Vertical", -1);
		Host.Run(1);
		Host.SetAxis("Vertical", 0);
		// Nose down (Vertical 1) gains speed and nose up loses it again.
		Assert.True(down > level);
		Assert.True(player.Transform.CurrentSpeed < down);

		int score = GameLevelProgress.Score;
		Press("Jump");
		Assert.True(player.Tricks.MakingTrick);
		Assert.True(Host.RunUntil(() => !player.Tricks.MakingTrick, 3));
		// A salto adds 250 to the score.
		Assert.Equal(score + 250, GameLevelProgress.Score);

		float top = 0;
		Host.SetAxis("Vertical", 1);
		// The highest rigidbody y over 90 frames is kept while flying nose down.
		for (int i = 0; i < 90; i++, Host.Step()) top = Mathf.Max(top, player.cachedRigidbody.position.y);
		Assert.True(player.cachedTransform.position.y < top - 5);
		// Altitude holds the highest point reached, not the current height; the HUD shows it
		// floored, so 23.7 shows as "23m".
		Assert.Equal(top, GameLevelProgress.Altitude);
		Assert.Equal(Mathf.FloorToInt(top) + "m", Scenes.AltitudeText.text);
		Assert.Equal(0, Host.ExceptionCount);
	}

	// The trick events name the trick that started and the one that ended.
	[Fact]
	public void TrickEventsNameTheTrick()
	{
		Player player = Launch(EnterArena());
		var seen = new System.Collections.Generic.List<string>();
		// The handlers are added after the launch, so only the trick started by this Jump is seen.
		player.Tricks.TrickStarted += t => seen.Add("started " + t);
		player.Tricks.TrickFinished += t => seen.Add("finished " + t);
		Host.Run(0.5f);
		Press("Jump");
		Assert.True(Host.RunUntil(() => !player.Tricks.MakingTrick, 3));
		Assert.Equal(new[] { "started Salto", "finished Salto" }, seen);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void ASpeedGaugeLeftAtItsDefaultSettingsFindsThePlayerAndShowsOnlyInFlight()
	{
		Cannon cannon = EnterArena();
		// The gauge gets only a speed image and two colors, leaving every other setting at its
		// default.
		var gauge = Build.Add<PlayerHUDController>("DefaultGauge", GameObject.Find("HUD").transform, true);
		gauge.speed.visuals = Build.Add<UnityEngine.UI.Image>(gauge);
		gauge.speed.colors = new[] { Color.green, Color.red };
		Host.Step();
		// Hidden before the shot, shown once the player flies.
		Assert.False(gauge.gameObject.activeSelf);
		Launch(cannon);
		Assert.True(gauge.gameObject.activeSelf);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void PickUpsScoreCoinsRecordLettersAndTheFlagTourRevealsTheLastLetterBeforePlayResumes()
	{
		Player player = Launch(EnterArena());
		var coin = GameObject.Find("Coin1").GetComponent<PlayerPickup>();
		GameObject last = GameObject.Find("FlagView1").GetComponent<FlagOverviewObject>().targetObject.gameObject;
		Assert.False(last.activeSelf);
		Assert.True(Host.RunUntil(() => coin.PickedUp, 3));
		// The first coin reached is worth 100.
		Assert.Equal(100, GameLevelProgress.Score);
		Assert.True(Host.RunUntil(() => GameLevelProgress.HasCollected(Letters, 0), 5));
		// Letter index 0 is the F, whose name shows in the letters HUD.
		Assert.True(GameLevelManager.Instance.lettersHUD.namesContainer.Find("SpanishArena/F").gameObject.activeSelf);
		GameObject tour = LevelOverviewManager.instance.gameObject;
		Assert.True(Host.RunUntil(() => tour.activeSelf, 5));
		Assert.True(FlagCollectable.PickedUp);
		// During the flag tour the player is hidden and the level is paused for the flag.
		Assert.False(player.gameObject.activeInHierarchy);
		Assert.True(GameLevelManager.Instance.pausedForFlag);
		// The tour reveals FlagView1's target, the last letter, before play resumes.
		Assert.True(Host.RunUntil(() => last.activeSelf, 5));
		Assert.True(Host.RunUntil(() => !tour.activeSelf, 5));
		Assert.True(player.gameObject.activeInHierarchy);
		Assert.True(Host.RunUntil(() => Time.timeScale == 1, 5));
		Assert.False(GameLevelManager.Instance.pausedForFlag);
		float z = player.cachedTransform.position.z;
		Host.Run(0.25f);
		// More than 3 units in 0.25 s, over 12 units per second, shows flight resumed at speed.
		Assert.True(player.cachedTransform.position.z > z + 3);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void BouncePadsTurnThePlayerBoostsRaiseSpeedAndSlowDownZonesBrake()
	{
		PlayerBouncePad bounced = null;
		// A static event, so the handler is added before the arena loads.
		PlayerBouncePad.PadBounced += pad => bounced = pad;
		Cannon cannon = EnterArena();
		Player player = LaunchTurned(cannon, 1, 0.5f);
		Vector3 heading = player.cachedTransform.forward;
		Assert.True(Host.RunUntil(() => bounced != null, 5));
		Host.Step();
		Assert.Equal("ReflectBouncePad", bounced.name);
		// The bounce reverses the heading by more than 150°.
		Assert.True(Vector3.Angle(heading, player.cachedTransform.forward) > 150);
		// Hit at 20: the pad's factor 1.2 takes the speed near 24 after its delay, not to the accumulated cap (30).
		float fastest = 0;
		// 150 frames cover 2.5 s at 60 fps.
		for (int i = 0; i < 150; i++, Host.Step()) fastest = Mathf.Max(fastest, player.Transform.CurrentSpeed);
		Assert.InRange(fastest, 23, 27);

		Assert.True(Host.Click("PauseButton"));
		Assert.True(Host.Click("RestartButton"));
		// The restart reloads the arena, so the old cannon is destroyed and a new one is found.
		Assert.True(Host.RunUntil(() => cannon == null && LevelOverviewManager.instance, 10));
		player = Launch(Object.FindObjectOfType<Cannon>());
		float speed = player.Transform.CurrentSpeed;
		Assert.True(Host.RunUntil(() => player.Boost.InBoost, 6));
		// On the unsteered shot a boost is reached within 6 s and lifts the speed past 1.4 times
		// the launch speed.
		Assert.True(player.Transform.CurrentSpeed > speed * 1.4f);
		var zone = Object.FindObjectOfType<PlayerConstantSlowDownTrigger>();
		Assert.True(Host.RunUntil(() => zone.InsideTrigger, 20));
		speed = player.Transform.CurrentSpeed;
		Host.Run(0.25f);
		Assert.False(player.Boost.InBoost);
		// A full quarter second at slowDownSpeed per second would remove 0.25 × slowDownSpeed;
		// more than 0.2 × slowDownSpeed is required, leaving room for frame timing.
		Assert.True(player.Transform.CurrentSpeed < speed - 0.2f * zone.slowDownSpeed);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void TargetLandingScoresItsRingSavesRecordsAndTheFirstFullLetterSetUnlocksTheNextArenaThroughItsCutscene()
	{
		Player player = Launch(EnterArena());
		Assert.True(Host.RunUntil(() => player.IsLanded, 30));
		Assert.True(GameLevelProgress.LandedOnTarget);
		// The unsteered shot lands on the target's 500 ring.
		Assert.Equal(500, GameLevelProgress.LandingTargetScore);
		int score = GameLevelProgress.Score;
		// Two frames pass before the records are read, giving the level end time to store them.
		Host.Step(2);
		GameLevel level = GameLevel.Selected;
		Assert.Equal(score, level.BestScore);
		Assert.Equal((int)GameLevelProgress.Altitude, level.BestAltitude);
		Assert.Equal(3, level.BestRank);
		GPHighscore[] rows = null;
		GameProgress.HighscoreLevelGet(0, 10, (start, h) => rows = h, null, "SpanishArena");
		Assert.Equal(score, rows.Single().score);
		// 5 is the newly unlocked value the level selection later turns into Unlocked.
		Assert.Equal(5, GameProgress.GetVariable("UnlockedStateBlackForest", 0));

		LettersCollectedPanel letters = IPanel.Find<LettersCollectedPanel>();
		Assert.True(Host.RunUntil(() => letters.IsActivated, 5));
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<CutsceneManager>()?.unlockedPanel.IsActivated == true, 15));
		// The cutscene is loaded as a second scene next to the arena.
		Assert.Equal("Cutscene_SpanishArenaFinished", SceneManager.GetSceneAt(1).name);
		Assert.True(Host.Click("UnlockedClose"));
		ResultsPanel results = null;
		Assert.True(Host.RunUntil(() => (results = Object.FindObjectOfType<ResultsPanel>()) != null && results.IsActivated, 15));
		Assert.Equal(score.ToString(), results.scoreText.text);
		Assert.True(results.landingTargetToggle.isOn && results.flagToggle.isOn && results.stars.All(s => s.isOn));
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void PauseResumesThroughTheCountdownFocusLossPausesRestartReloadsQuitLeavesAndADisconnectedControllerPauses()
	{
		Cannon cannon = EnterArena();
		Player player = Launch(cannon);
		GameObject countdown = GameLevelManager.Instance.countDown;
		Assert.True(Host.Click("PauseButton"));
		// Pausing stops time: the player doesn't move during the half second that follows.
		Assert.Equal(0, Time.timeScale);
		Assert.True(GamePauseScreen.Instance.IsActivated);
		Vector3 at = player.cachedTransform.position;
		Host.Run(0.5f);
		Assert.True(player.cachedTransform.position == at);
		Assert.True(Host.Click("ResumeButton"));
		Assert.False(GamePauseScreen.Instance.IsActivated);
		Host.Run(1);
		Assert.True(countdown.activeSelf);
		// After Resume a countdown keeps time stopped, and time only runs again once it closes.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.RunUntil(() => !countdown.activeSelf, 4));
		Assert.Equal(1, Time.timeScale);
		Assert.True(player.cachedTransform.position.z > at.z);

		Host.SendApplicationFocus(false);
		// Losing focus pauses as the pause button does.
		Assert.Equal(0, Time.timeScale);
		Assert.True(GamePauseScreen.Instance.IsActivated);
		Host.SendApplicationFocus(true);
		Assert.True(Host.Click("RestartButton"));
		Assert.True(Host.RunUntil(() => cannon == null && LevelOverviewManager.instance, 10));
		Assert.False(GameLevelManager.Instance.GameStarted);
		// The restart clears the score and the started flag.
		Assert.Equal(0, GameLevelProgress.Score);

		Host.SetJoystickNames("Pad");
		Host.Run(1);
		// A joystick listed for a second and then gone counts as disconnected, which pauses the
		// game.
		Host.SetJoystickNames();
		Host.Run(1);
		Assert.True(Host.FindActive("ControllerDisconnected") != null);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Host.Click("ControllerCancel"));
		Assert.Null(Host.FindActive("ControllerDisconnected"));
		Assert.Equal(1, Time.timeScale);

		// The loading panel must be gone before the pause button is clicked.
		Assert.True(Host.RunUntil(() => IPanel.Find<LoadingPanel>() == null, 3));
		Assert.True(Host.Click("PauseButton"));
		Assert.True(Host.Click("QuitButton"));
		Assert.True(Host.RunUntil(() => IPanel.Find<MainMenuPanel>()?.IsActivated == true, 10));
		// Quitting to the menu restores normal time.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void MusicFollowsTheSceneAtTheSavedVolumeAndPickUpsPlayTheirEffect()
	{
		GameProgress.SetGlobalVariable("musicVolume", 0.3f);
		GameProgress.SetGlobalVariable("sfxVolume", 0.5f);
		// The volumes are stored before Host.Reset and the start, and the started game must play
		// at music 0.3 and effects 0.5.
		Host.Reset();
		Player player = Launch(EnterArena());
		AudioSource music = AudioManager.musicSource;
		Assert.Equal("SpanishArena", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.Equal(0.3f, music.volume);
		var coin = GameObject.Find("Coin1").GetComponent<PlayerPickup>();
		Assert.True(Host.RunUntil(() => coin.PickedUp, 3));
		Assert.Equal("InteractableCoinGold", AudioManager.sfxSource.lastOneShotClip.name);
		Assert.Equal(0.5f, AudioManager.sfxSource.lastOneShotVolume);

		// The wind plays from the shot, at a volume and pitch that follow the speed, paused with the game, silent after landing.
		AudioSource wind = AudioManager.windSource;
		Assert.Equal("FlyingWind", wind.clip.name);
		Assert.True(wind.isPlaying);
		float share = player.Transform.CurrentSpeedPercentage;
		Assert.InRange(wind.volume, 0.01f, 0.25f);
		// With share 0.6: volume is clamp(0.3, 0, 0.5) × 0.5 = 0.15 and pitch is clamp(0.6, 1, 2)
		// = 1.
		Assert.Equal(Mathf.Clamp(share * 0.5f, 0, 0.5f) * 0.5f, wind.volume, 2);
		Assert.Equal(Mathf.Clamp(share, 1, 2), wind.pitch, 2);
		Assert.True(Host.Click("PauseButton"));
		Assert.False(wind.isPlaying);
		Assert.True(Host.Click("ResumeButton"));
		Assert.True(wind.isPlaying);
		// Focus lost during the resume countdown, with both callbacks as a mobile platform sends them: the wind comes back.
		Host.SendApplicationFocus(false);
		Host.SendApplicationPause(true);
		Assert.False(wind.isPlaying);
		Host.SendApplicationPause(false);
		Host.SendApplicationFocus(true);
		Assert.True(wind.isPlaying);
		// Its first full letter set was already celebrated: the results follow the landing.
		GameProgress.SetVariable("CutsceneShownSpanishArenaFinished", true);
		Assert.True(Host.RunUntil(() => player.IsLanded, 60));
		Assert.False(wind.isPlaying);

		// The button is clicked again each frame until the results show it and take the click.
		Assert.True(Host.RunUntil(() => Host.Click("LevelSelectionButton"), 20));
		// The Loading clip plays first, then Menu once the menu is back.
		Assert.True(Host.RunUntil(() => music.clip.name == "Loading", 2));
		Assert.True(Host.RunUntil(() => music.clip.name == "Menu", 5));
		Assert.True(music.isPlaying);
		Host.SendApplicationFocus(false);
		// Menu music also stops on focus loss and resumes on focus return.
		Assert.False(music.isPlaying);
		Host.SendApplicationFocus(true);
		Assert.True(music.isPlaying);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void TutorialMarksShowTheirStepAndTheResultsStepFinishesTheTutorial()
	{
		Player player = Launch(EnterArena());
		TutorialManager tutorial = TutorialManager.instance;
		Assert.True(tutorial.enabled);
		GameObject mark = GameObject.Find("TutorialQuestionMark");
		Assert.True(Host.RunUntil(() => tutorial.IsActivated, 4));
		// The question mark is hidden while the tutorial message shows.
		Assert.False(mark.activeSelf);
		Assert.Contains("  [Tutorial/TutorialMessage/Message] text: \"Steer up and down to fly further.\"", Host.Describe());
		Assert.True(Host.Click("TutorialClose"));
		Assert.False(tutorial.IsActivated);

		Host.SetAxis("Vertical", 1);
		// Holding nose down brings the player to the ground within 5 s.
		Assert.True(Host.RunUntil(() => player.IsLanded, 5));
		Host.SetAxis("Vertical", 0);
		Assert.True(Host.RunUntil(() => tutorial.IsActivated, 8));
		Assert.True(IPanel.Find<ResultsPanel>().IsActivated);
		Assert.Contains("  [Tutorial/TutorialMessage/Message] text: \"This is your total score.\"", Host.Describe());
		Assert.False(GameProgress.GetVariable("TutorialFinished", false));
		Assert.True(Host.Click("TutorialClose"));
		// Closing the results step stores TutorialFinished and disables the tutorial manager.
		Assert.True(GameProgress.GetVariable("TutorialFinished", false));
		Assert.False(tutorial.enabled);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void OnMobileTheJoystickAimsASwipeFiresAndTapsRightClicksAndTheGestureButtonMakeSaltos()
	{
		Cannon cannon = EnterArena(mobile: true);
		// One frame of a touch ends the tour on mobile.
		Host.SetTouches(new Touch());
		Host.Step();
		Host.SetTouches();
		Assert.False(LevelOverviewManager.instance.gameObject.activeSelf);
		Assert.True(Host.RunUntil(() => cannon.Input.enabled, 3));
		// On mobile there is no fire button; a swipe fires instead.
		Assert.Null(Host.FindActive("FireButton"));
		TouchJoystick stick = InputCanvas.instance.touchJoystick;
		// Dragging the joystick from (300, 300) to (400, 250) over 20 steps turns the cannon 5° to
		// 15° and sets the barrel between 320 and 334.
		Assert.True(Host.Drag("JoystickPad", new Vector2(300, 300), new Vector2(400, 250), 20));
		Assert.InRange(cannon.cachedTransform.localEulerAngles.y, 5, 15);
		Assert.InRange(cannon.Transform.cannonBarrelPivot.localEulerAngles.x, 320, 334);
		Assert.False(stick.IsDragging);
		// An upward swipe on the gestures pad fires the cannon.
		Assert.True(Host.Drag("GesturesPad", new Vector2(900, 300), new Vector2(900, 600), 5));
		Assert.False(cannon.Input.enabled);
		Assert.True(Host.RunUntil(() => GameLevelManager.Instance.GameStarted, 2));
		Player player = Scenes.ScenePlayer;
		Host.Run(0.6f);
		Assert.True(Host.Click("GesturesPad"));
		Assert.True(player.Tricks.MakingTrick);
		Assert.True(Host.RunUntil(() => !player.Tricks.MakingTrick, 3));
		Assert.True(Host.Click("MouseButtonsPad"));
		// A left click on the mouse pad starts no trick; a right click does and scores 250.
		Assert.False(player.Tricks.MakingTrick);
		int score = GameLevelProgress.Score;
		Assert.True(Host.Click("MouseButtonsPad", PointerEventData.InputButton.Right));
		Assert.True(player.Tricks.MakingTrick);
		Assert.True(Host.RunUntil(() => !player.Tricks.MakingTrick, 3));
		Assert.Equal(score + 250, GameLevelProgress.Score);
		Assert.True(Host.Click("GestureButton"));
		Assert.True(player.Tricks.MakingTrick);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void AnObjectMarkedToBeDisabledOnMobileStaysOnTheDesktop()
	{
		Host.IsMobile = true;
		GameObject onMobile = new GameObject("DesktopOnly");
		onMobile.AddComponent<IfMobileDisable>();
		// The flag is reset before the step, so the first object is already disabled when the
		// component is added.
		Host.IsMobile = false;
		GameObject onDesktop = new GameObject("DesktopOnly");
		onDesktop.AddComponent<IfMobileDisable>();
		Host.Step();
		Assert.False(onMobile.activeSelf);
		Assert.True(onDesktop.activeSelf);
	}

	[Fact]
	public void RankCountsTheThresholdsReached()
	{
		EnterArena();
		int[] ranks = new[] { 0, 799, 800, 1599, 1600, 2400, 9999 }.Select(score =>
		{
			GameLevelProgress.Score = score;
			return GameLevelManager.Instance.GetLevelRank();
		}).ToArray();
		// Thresholds at 800, 1600 and 2400: 799 still gives 0, each threshold reached adds one,
		// and 9999 stops at 3.
		Assert.Equal(new[] { 0, 0, 1, 1, 2, 3, 3 }, ranks);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void LettersAreDiscardedWithoutATargetLanding()
	{
		Player player = Launch(EnterArena());
		// All six SpanishArena letters are collected before the nose-down landing off the target.
		Assert.True(Host.RunUntil(() => GameLevelProgress.GetCollectedCollectables(CF_CollectableTypes.CF_LettersCollectables_SpanishArena).Length == 6, 25));
		Host.SetAxis("Vertical", 1);
		Assert.True(Host.RunUntil(() => player.IsLanded, 5));
		Host.SetAxis("Vertical", 0);
		Assert.True(Host.RunUntil(() => IPanel.Find<ResultsPanel>().IsActivated, 8));
		Assert.False(GameLevelProgress.LandedOnTarget);
		// Without a target landing the letters are emptied, BlackForest stays at 0, no letters
		// panel shows and the arena scene remains.
		Assert.Empty(GameLevelProgress.GetCollectedCollectables(CF_CollectableTypes.CF_LettersCollectables_SpanishArena));
		Assert.Equal(0, GameProgress.GetVariable("UnlockedStateBlackForest", 0));
		Assert.False(IPanel.Find<LettersCollectedPanel>().IsActivated);
		Assert.Equal("SpanishArena", SceneManager.GetActiveScene().name);
		Assert.Equal(0, Host.ExceptionCount);
	}

	// Crash stop nose-down, crash glide fast and flat, a slow landing, one on the target's centre, a slow drop on the wall's roof.
	[Theory]
	[InlineData(-10, 3, 20, 60, 20, "LandFailWall", 0)]
	[InlineData(-10, 1.2f, 20, 10, 20, "LandFailFloor", 0)]
	[InlineData(-10, 1.2f, 20, 0, 5, "LandSuccess", 0)]
	[InlineData(0, 1.5f, 230, 0, 5, "LandSuccess", 2500)]
	[InlineData(-70, 51.5f, 62, 0, 2, "LandSuccess", 0)]
	public void LandingKindFollowsImpactAngleSpeedAndSurface(float x, float y, float z, float pitch, float speed, string pose, int ring)
	{
		Player player = Launch(EnterArena());
		player.Transform.UpdatePosition(new Vector3(x, y, z));
		player.Transform.UpdateRotation(Quaternion.Euler(pitch, 0, 0));
		player.Transform.CurrentSpeed = speed;
		Assert.True(Host.RunUntil(() => player.IsLanded, 2));
		Animator animator = player.Character.GetComponent<Animator>();
		// Exactly one of the three landing bools is set, and it is the expected one.
		Assert.Equal(new[] { pose }, new[] { "LandSuccess", "LandFailFloor", "LandFailWall" }.Where(animator.GetBool));
		// Only the row on the target's centre at z 230 scores, with the 2500 ring.
		Assert.Equal(ring, GameLevelProgress.LandingTargetScore);
		Assert.Equal(ring > 0, GameLevelProgress.LandedOnTarget);
		Assert.Equal(0, Host.ExceptionCount);
	}

	// The arena's wall, its face at z 60 square to the cannon's line: a shot turned 40 degrees left meets the face, logs the
	// cosine of the angle between its heading and the face's normal and is sent away.
	[Fact]
	public void AShotTurnedLeftBouncesAtTheWallsFace()
	{
		// Full left Horizontal for 1 s at about 40° per second gives the 40° turn.
		Player player = LaunchTurned(EnterArena(), -1, 1);
		bool hit = false;
		Vector3 heading = Vector3.zero, at = Vector3.zero;
		// The heading and position are captured at the moment before the bounce.
		player.Collision.PreWallbounce += c => { hit = true; heading = player.Transform.MovementForward; at = player.cachedTransform.position; };
		string log = Log(() => Assert.True(Host.RunUntil(() => hit, 6)));
		float angle = Vector3.Angle(heading, Vector3.forward); // of incidence, between the heading and the face's normal (along z)
		Assert.InRange(angle, 38, 43);
		Assert.InRange(at.z, 59, 60);
		// The log writes the cosine to two decimals; at 40° that is "dot: 0.77".
		Assert.Contains("dot: " + Mathf.Cos(angle * Mathf.Deg2Rad).ToString("0.00"), log);
		Host.Run(0.6f);
		// A negative z forward means the player was sent back from the face.
		Assert.True(player.cachedTransform.forward.z < 0);
		Assert.Equal(0, Host.ExceptionCount);
	}

	// The player placed before the arena's wall hits its face head-on or at a glancing angle.
	[Theory]
	[InlineData(-70, 57, 0, 0.5f)]
	[InlineData(-50, 59.4f, -80, 1)]
	public void WallBounceTurnsThePlayerAwayAndKeepsMoreSpeedTheMoreGlancingTheHit(float x, float z, float yaw, float kept)
	{
		Player player = Launch(EnterArena());
		bool hit = false;
		player.Collision.PreWallbounce += c => hit = true;
		player.Transform.UpdatePosition(new Vector3(x, 20, z));
		player.Transform.UpdateRotation(Quaternion.Euler(0, yaw, 0));
		player.Transform.CurrentSpeed = 16;
		float speed = 0;
		// speed is updated only while there is no hit yet, so it keeps the last speed before the
		// bounce.
		Assert.True(Host.RunUntil(() => { if (!hit) speed = player.Transform.CurrentSpeed; return hit; }, 1));
		Host.Run(0.6f);
		// Head-on (yaw 0) keeps about half the speed, and glancing (yaw −80) keeps nearly all of
		// it, within 0.1.
		Assert.Equal(kept, player.Transform.CurrentSpeed / speed, 0.1);
		Assert.True(player.cachedTransform.forward.z < 0);
		Assert.False(player.IsLanded);
		Assert.Equal(0, Host.ExceptionCount);
	}

	// A crate falls into the zone over the landing target while the player flies in it; the slowed player is still braked.
	[Fact]
	public void TheLandingZoneKeepsThePlayerWhenAnotherBodyEnters()
	{
		Player player = Launch(EnterArena());
		var zone = Object.FindObjectOfType<PlayerLandingTargetTrigger>();
		player.Transform.UpdatePosition(new Vector3(0, 40, 215));
		player.Transform.UpdateRotation(Quaternion.identity);
		Host.Run(0.05f);
		// The crate starts above the zone, 30 units ahead of the player at z 215, and falls into
		// it on the Pad layer.
		GameObject crate = Build.Go("Crate").At(0, 25, 245);
		crate.Add<Rigidbody>();
		crate.Box(Vector3.one, false, Scenes.Pad);
		Host.Run(0.05f);
		Assert.True(zone.enabled);
		// The zone turning off within 2 s is what shows the player was still handled after the
		// crate entered.
		Assert.True(Host.RunUntil(() => !zone.enabled, 2));
		Assert.Equal(0, Host.ExceptionCount);
	}

	// Two blocks on a layer that neither lands nor bounces: the player leaves the short one while still in the long one.
	[Fact]
	public void LeavingOneOfTwoContactsKeepsTheOther()
	{
		Player player = Launch(EnterArena());
		// Long spans z −5 to 25 and Short z −1 to 5, so at z 0 the player is inside both.
		Build.Go("Long").At(0, 200, 10).Box(new Vector3(4, 4, 30), false, Scenes.Pad);
		Build.Go("Short").At(0, 200, 2).Box(new Vector3(4, 4, 6), false, Scenes.Pad);
		player.Transform.UpdatePosition(new Vector3(0, 200, 0));
		player.Transform.UpdateRotation(Quaternion.identity);
		player.Transform.CurrentSpeed = 16;
		Assert.True(Host.RunUntil(() => player.cachedTransform.position.z > 8, 1));
		// Past z 8 the player has left Short but is still inside Long, so a contact remains.
		Assert.True(player.Collision.IsColliding);
		Assert.Equal(0, Host.ExceptionCount);
	}
}
