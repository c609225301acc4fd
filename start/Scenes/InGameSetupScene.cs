using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>"InGameSetup", loaded beside every arena: the player, the level manager and the in-game UI.</summary>
public static partial class Scenes
{
	/// <summary>The HUD labels of the running level (null when no level is loaded).</summary>
	public static Text ScoreText, TimeText, AltitudeText;
	/// <summary>The player of the running level.</summary>
	public static Player ScenePlayer;

	static void InGameSetup()
	{
		Go("EventSystem").Add<EventSystem>();
		// Before GameLevelManager, whose Start sends the level-start event with this id.
		Go("CreateUniqueId").Add<CreateUniqueId>();
		// The rig waits high above the arena until the cannon takes its body.
		var player = ScenePlayer = PlayerRig(Go("PlayerRig").At(0, 500, 0));
		var manager = Add<GameLevelManager>("GameLevelManager", null);

		// HUD: score, time and altitude, the letters, the pause button, speed gauge, countdown, fire button
		var hud = Canvas("HUD");
		var view = hud.Add<GameViewHUD>();
		view.playerStats = Ui("PlayerStats", hud.transform);
		ScoreText = Add<CurrentScoreLabel>("Score", view.playerStats.transform, true).gameObject.Add<Text>();
		TimeText = Add<CurrentTimeLabel>("Time", view.playerStats.transform, true).gameObject.Add<Text>();
		AltitudeText = Add<CurrentAltitudeLabel>("Altitude", view.playerStats.transform, true).gameObject.Add<Text>();
		var letters = LettersHud("Letters", hud.transform, false);
		view.letters = letters.gameObject;
		view.buttons = Ui("Buttons", hud.transform);
		view.pauseButton = Btn("PauseButton", view.buttons.transform, view.PauseGame).gameObject;

		var gauge = Add<PlayerHUDController>("SpeedGauge", hud.transform, true);
		gauge.autoFindPlayer = true;
		gauge.minimumAngle = 0.1f;
		gauge.boostAngle = 0.75f;
		gauge.maximumAngle = 1f;
		gauge.speed.visuals = gauge.gameObject.Add<Image>();
		gauge.speed.colors = Arr(Color.green, Color.yellow, Color.red);
		gauge.speed.overshootColor = new Color(1, 0, 1);

		var countdown = Ui("Countdown", hud.transform);
		var numbers = new CountdownHUDController.Number[3];
		for (int i = 0; i < 3; i++)
		{
			var number = Group("Number" + (3 - i), countdown.transform);
			Text("Text", number.transform, (3 - i).ToString());
			numbers[i] = new CountdownHUDController.Number { numberCanvasGroup = number, numberGameobject = number.gameObject };
		}
		countdown.Add<CountdownHUDController>().numbers = numbers;
		countdown.SetActive(false);

		var fire = Ui("CannonFire", hud.transform);
		var shot = fire.Add<CannonShotButton>();
		Btn("FireButton", fire.transform, shot.ShootCannon);
		hud.Add<EndGameHUD>().Player = player;

		manager.player = player;
		manager.gameViewHUD = view;
		manager.endGameHUD = hud.GetComponent<EndGameHUD>();
		manager.lettersHUD = letters;
		manager.countDown = countdown;
		manager.cannonFireButton = fire;
		manager.levelRanks = Array.ConvertAll((CF_GameArenas[])Enum.GetValues(typeof(CF_GameArenas)),
			a => new GameLevelManager.LevelScoreRanks { level = a, scoreRanks = Arr(800, 1600, 2400) });

		InputPads();
		ResultsScreen();

		// Pause screen and the letters panel (the latter is found before it is first shown, hence the forcer).
		var pause = Canvas("Pause").Add<GamePauseScreen>();
		pause.gameObject.Add<CanvasGroup>();
		Btn("ResumeButton", pause.transform, pause.ResumeGame);
		Btn("RestartButton", pause.transform, pause.RestartGame);
		Btn("QuitButton", pause.transform, pause.QuitGame);

		var lettersRoot = Canvas("LettersCollectedCanvas");
		lettersRoot.Add<PanelRegistrationForcer>();
		var lettersPanel = Add<LettersCollectedPanel>("LettersCollected", lettersRoot.transform, true);
		lettersPanel.lettersContainer = Group("LettersContainer", lettersPanel.transform).transform;
		lettersPanel.lettersHud = LettersHud("CollectedLetters", lettersPanel.lettersContainer, true);
		lettersPanel.gameObject.SetActive(false);

		var tutorial = Canvas("Tutorial").Add<TutorialManager>();
		var box = Ui("TutorialMessage", tutorial.transform);
		tutorial.Set("messageBox", box, "messageText", Text("Message", box.transform));
		Btn("TutorialClose", box.transform, tutorial.Button_Close);

		Canvas("Yells").Add<YellManager>();
		Go("ApplicationFocus").Add<ApplicationFocus>();
		// In every load of the scene, as in its file: one kept from an earlier level stays in charge.
		var disconnected = Canvas("ControllerDisconnected").Add<ControllerDisconnectionPanel>();
		Text("Message", disconnected.transform, "Controller disconnected");
		Btn("ControllerCancel", disconnected.transform, disconnected.CancelPanel);
		Go("MixpanelTracker").Add<MixpanelTracker>();
	}

	// The on-screen pads: a touch joystick, the gesture pad (taps, swipes), the mouse buttons pad and a gesture button.
	static void InputPads()
	{
		var canvas = Canvas("InputCanvas");
		var input = canvas.Add<InputCanvas>();
		var pad = Img("JoystickPad", canvas.transform).gameObject.Add<CFTouchJoystickDynamicPad>();
		Text("Label", pad.transform, "drag to aim and steer");
		pad.joystick = input.touchJoystick = Img("Joystick", pad.transform).gameObject.Add<TouchJoystick>();
		pad.joystick.movementRange = 50;
		pad.centerVisuals = Img("JoystickCenter", pad.transform).transform;
		pad.startPosition = Ui("JoystickStart", pad.transform).At(-700, -300, 0).transform;
		pad.startPositionMirrored = Ui("JoystickStartMirrored", pad.transform).At(700, -300, 0).transform;
		input.touchGesturesPad = Img("GesturesPad", canvas.transform).gameObject.Add<TouchGesturesPad>();
		Text("Label", input.touchGesturesPad.transform, "swipe to fire, tap for a salto");
		input.mouseButtonsPad = Img("MouseButtonsPad", canvas.transform).gameObject.Add<MouseButtonsPad>();
		// An on-screen button that taps the gestures pad (a salto), at its start or mirrored anchor.
		var tap = Img("GestureButton", canvas.transform).gameObject.Add<CFTouchGestureButton>();
		Text("Label", tap.transform, "salto");
		tap.gesturesPad = input.touchGesturesPad;
		tap.startPosition = Ui("GestureButtonStart", canvas.transform).At(700, -100, 0).transform;
		tap.startPositionMirrored = Ui("GestureButtonStartMirrored", canvas.transform).At(-700, -100, 0).transform;
		tap.Add<Button>().onClick.AddListener(tap.OnClick);
	}

	static void ResultsScreen()
	{
		var results = Canvas("Results").Add<ResultsPanel>();
		var rt = results.transform;
		results.gameObject.Add<CanvasGroup>();
		results.scoreText = Text("ResultScore", rt);
		results.timeText = Text("ResultTime", rt);
		results.altitudeText = Text("ResultAltitude", rt);
		results.stars = Tgls("Star", 3, rt);
		results.flagToggle = Tgl("Flag", rt);
		results.landingTargetToggle = Tgl("LandingTarget", rt);
		results.lettersHud = LettersHud("ResultLetters", rt, true);
		results.charInGUI = Preview(Ui("ResultCharacter", rt));

		var unlock = results.charUnlockPanel = Add<UnlockedPanel>("CharacterUnlocked", rt, true);
		unlock.Set("text", Text("Text", unlock.transform));
		Btn("UnlockedClose", unlock.transform, unlock.Button_Close);

		var email = Add<IPanel>("EmailReminder", rt, true);
		email.gameObject.Add<CanvasGroup>();
		Text("Text", email.transform, "Enter your e-mail in the menu to keep your scores.");
		results.noValidEmailPopUp = email;
		results.noValidEmailToggle = Tgl("DontShowAgain", email.transform);
		Btn("EmailReminderClose", email.transform, results.Button_CloseEmailPopUp);

		Btn("ReplayButton", rt, results.Button_Replay);
		Btn("LeaderboardsButton", rt, results.Button_Leaderboards);
		Btn("CharacterSelectionButton", rt, results.Button_CharSelection);
		Btn("LevelSelectionButton", rt, results.Button_LevelSelection);
	}

	/// <summary>A letters HUD: one group per arena (by arena value), one letter image per letter of its set.</summary>
	static LetterCollectablesHUD LettersHud(string name, Component parent, bool customCollect)
	{
		var hud = Add<LetterCollectablesHUD>(name, parent, true);
		hud.customCollect = customCollect;
		hud.namesContainer = Ui("Names", hud.transform).transform;
		foreach (CF_GameArenas arena in Enum.GetValues(typeof(CF_GameArenas)))
		{
			var set = Ui(arena.ToString(), hud.namesContainer);
			foreach (string letter in Letters(arena)) Text("Text", Img(letter, set.transform).transform, letter);
		}
		return hud;
	}

	/// <summary>The letter names of an arena's set (none for Infinite).</summary>
	public static string[] Letters(CF_GameArenas arena)
	{
		var type = Type.GetType("CF_LettersCollectables_" + arena + ", Game");
		return type == null ? new string[0] : Enum.GetNames(type);
	}

	/// <summary>A 3D character preview (CharacterInGUI) spawning the player rig prefab.</summary>
	static CharacterInGUI Preview(GameObject go)
	{
		var preview = go.Add<CharacterInGUI>();
		preview.Set("playerRigPrefab", playerRigPrefab, "characterContainer", Go("Container", preview.transform).transform);
		return preview;
	}
}
