/*
 * Builds the menu scene's canvas: a panel group switching between the main menu, level selection
 * and character selection, one pair of back/continue buttons they share, the controls and credits
 * overlays, and the buy screen. Navigation runs main to levels to characters through onBack and
 * onContinue events. Level and character cards come from walking the arena and character enums,
 * and Lock gives each its locked visuals. ControlsHelp stores each tab page in ControlsOverlay by
 * reflection, and character cards use statsRowPrefab, so RegisterPrefabs must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// "MenuPanels": the main menu (name, e-mail), level selection, character selection with 3D
/// previews, the shared back/continue buttons, the controls and credits overlays, the buy screen.
/// </summary>
public static partial class Scenes
{
	static void MenuPanels()
	{
		// Needed for the UI buttons and input fields below to receive pointer and navigation
		// input.
		Go("EventSystem").Add<EventSystem>();
		var canvas = Canvas("Menu");
		// Created first, so it listens before the main menu opens a panel and then hides the others.
		var group = canvas.Add<PanelGroup>();
		canvas.Add<NonPointerNavigationChecker>();
		canvas.Add<UglyClickSFX>();

		// Created before the panels, so as the canvas's first child it is drawn beneath them; it
		// holds one background object per arena, handed to the main menu below.
		var backgrounds = Ui("Backgrounds", canvas.transform);
		var main = Add<MainMenuPanel>("MainMenu", canvas.transform, true);
		var level = Add<LevelSelectionPanel>("LevelSelection", canvas.transform, true);
		var chars = Add<CharacterSelectionPanel>("CharacterSelection", canvas.transform, true);
		// Only these three panels are switched by the group; the control buttons, overlays and buy
		// screen sit outside it.
		group.Set("panels", new List<IPanel> { main, level, chars });

		var controls = Add<PanelControlButtons>("ControlButtons", canvas.transform, true);
		controls.backButton = Btn("BackButton", controls.transform, controls.Back).gameObject;
		controls.continueButton = Btn("ContinueButton", controls.transform, controls.Continue).gameObject;
		// The same control buttons are handed to level and character selection below, and both
		// start hidden.
		controls.backButton.SetActive(false);
		controls.continueButton.SetActive(false);

		// Main menu
		var name = Field("NameInput", main.transform);
		// The character filter goes on the name field only; the e-mail field gets none.
		name.gameObject.Add<AlphanumericInputWithSpaces>();
		main.Set("nameInput", name, "emailInput", Field("EmailInput", main.transform),
			"backgrounds", Array.ConvertAll((CF_GameArenas[])Enum.GetValues(typeof(CF_GameArenas)), a => Go("Background" + a, backgrounds.transform)));
		Btn("PlayButton", main.transform, main.Button_Play);
		Btn("LeaderboardsButton", main.transform, main.Button_Leaderboards);
		// The overlay is built first so its Activate method can be bound to the controls button.
		var help = ControlsHelp(canvas.transform);
		Btn("ControlsButton", main.transform, help.Activate);
		var credits = Add<OverlayPanel>("Credits", canvas.transform, true);
		credits.gameObject.Add<CreditOverlay>();
		Text("Text", credits.transform, "Made with the stand-in engine");
		Btn("CreditsClose", credits.transform, credits.Button_Close);
		credits.gameObject.SetActive(false);
		Btn("CreditsButton", main.transform, credits.Activate);

		// Level selection: one card per arena
		level.mainMenu = main;
		// Back leads to the main menu and continue to character selection, whose own back event
		// returns here.
		level.onBack = Event(main);
		level.onContinue = Event(chars);
		var levels = Group("Levels", level.transform).transform;
		level.Set("controlButtons", controls, "levelsContainer", levels.gameObject);
		var cards = new List<LevelPanel>();
		foreach (CF_GameArenas arena in Enum.GetValues(typeof(CF_GameArenas)))
		{
			var card = Add<LevelPanel>("Level" + arena, levels, true);
			card.arena = arena;
			Btn(arena.ToString(), card.transform, card.Button_Select);
			card.levelImage = Img("Image", card.transform);
			// The sprite array is sized by the number of arena values, so each card holds one
			// sprite per arena, not one in total.
			card.levelSprites = Array.ConvertAll(new int[Enum.GetValues(typeof(CF_GameArenas)).Length], i => Sprite());
			card.scoreText = Text("BestScore", card.transform);
			card.timeText = Text("BestTime", card.transform);
			card.altitudeText = Text("BestAltitude", card.transform);
			card.stars = Tgls("Star", 3, card.transform);
			card.unlockExplantionContainer = Text("UnlockHint", card.transform, "Collect every letter of the arena before to unlock").gameObject;
			Lock(card);
			cards.Add(card);
		}
		level.Set("levels", cards.ToArray());

		// Character selection: one card per character, each with a 3D preview and stat rows
		chars.onBack = Event(level);
		chars.Set("controlButtons", controls);
		chars.charSelectionPanelsContainer = Group("Characters", chars.transform).transform;
		chars.characterModelsCamera = Cam("ModelsCamera", chars.transform).transform;
		foreach (CF_Characters character in Enum.GetValues(typeof(CF_Characters)))
		{
			var go = Ui("Character" + character, chars.charSelectionPanelsContainer);
			Preview(go);
			var card = go.Add<CharacterPanel>();
			card.characterType = character;
			Btn(character.ToString(), card.transform, card.Button_Select);
			card.nameText = Text("Name", card.transform, character.ToString());
			card.characterLockedMaterial = Mat();
			// Uses the stats row built in RegisterPrefabs; if that has not run, statsRowPrefab is
			// null and this line throws.
			card.charStatsPrefab = statsRowPrefab.GetComponent<CharacterStats>();
			card.charStatsContainer = Ui("Stats", card.transform).transform;
			Lock(card);
			// Character cards are appended to the panel's own list in enum order, whereas level
			// cards are set as one array.
			chars.panels.Add(card);
		}

		var buy = Canvas("BuyFullVersion").Add<BuyFullVersionScreen>();
		Text("Text", buy.transform, "Get the full version to play this arena");
		Btn("BuyStore", buy.transform, buy.Button_ToStore);
		Btn("BuyCancel", buy.transform, buy.Button_Cancel);

		Go("MenuAudio").Add<LevelAudioStart>().levelMusic = Clips.Background.Menu;
		Go("ApplicationFocus").Add<ApplicationFocus>();
	}

	// The lock of a level or character card: icon shown while locked, the parts its unlock animation moves.
	static void Lock(SelectableLockablePanel card)
	{
		// Only the lock icon is listed as active while locked; the iron pivot is its child, so it
		// is hidden along with it.
		card.lockIcon = Ui("Lock", card.transform);
		Text("Text", card.lockIcon.transform, "locked");
		card.lockIronRotatePivot = Ui("LockIron", card.lockIcon.transform);
		card.activeWhenLocked = Arr(card.lockIcon);
		card.fadeGroup = Group("Fade", card.transform);
	}

	// The controls help overlay: desktop tabs (keyboard, controller, mouse) or mobile tabs (touch, tilt).
	static OverlayPanel ControlsHelp(Transform parent)
	{
		// The overlay returned starts inactive; the main menu's controls button activates it.
		var panel = Add<OverlayPanel>("ControlsHelp", parent, true);
		var help = panel.gameObject.Add<ControlsOverlay>();
		help.standaloneContainer = Ui("Standalone", panel.transform);
		help.mobileContainer = Ui("Mobile", panel.transform);
		// Tabs of a container are a panel group: opening one closes the others.
		Func<string, GameObject, UnityEngine.Events.UnityAction, string, Button> tab = (n, box, click, text) =>
		{
			var b = Btn(n + "Tab", box.transform, click);
			States(b);
			var page = Add<IPanel>(n + "Help", box.transform, true);
			((List<IPanel>)box.Add<PanelGroup>().Get("panels")).Add(page);
			Text("Text", page.transform, text);
			page.gameObject.SetActive(false);
			// Binds the page to the ControlsOverlay field named from the tab: Keyboard becomes
			// keyboardPanel, Tilt becomes tiltPanel.
			typeof(ControlsOverlay).GetField(n.ToLower() + "Panel").SetValue(help, page);
			return b;
		};
		// Keyboard, controller and mouse tabs go in the standalone container; touch and tilt go in
		// the mobile one.
		help.keyboardButton = tab("Keyboard", help.standaloneContainer, help.Button_Keyboard, "Arrows aim and steer, Space fires and makes a salto, Escape pauses");
		help.controllerButton = tab("Controller", help.standaloneContainer, help.Button_Controller, "Left stick aims and steers, A fires and makes a salto, Start pauses");
		help.mouseButton = tab("Mouse", help.standaloneContainer, help.Button_Mouse, "Drag the pad to steer, right click makes a salto");
		help.touchButton = tab("Touch", help.mobileContainer, help.Button_Touch, "Drag the joystick to steer, swipe to fire, tap for a salto");
		help.tiltButton = tab("Tilt", help.mobileContainer, help.Button_Tilt, "Tilt the device to steer");
		Btn("ControlsClose", panel.transform, panel.Button_Close);
		panel.gameObject.SetActive(false);
		return panel;
	}
}
