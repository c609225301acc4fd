// The menu-side jobs played through the program: start and profile, level and character selection, results, leaderboards,
// analytics and attribution, the controls and credits overlays.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public partial class MenuJobTests : GameTest
{
	/// <summary>
	/// A GameTest with nothing of its own, so Restart can construct and dispose one and get only
	/// the base class's setup and teardown, leaving this test's own instance and its DataDir
	/// untouched.
	/// </summary>
	sealed class Fresh : GameTest { }

	// A restart of the program on the same save folder and service: engine and game statics back as for a new test, prefs re-read.
	void Restart()
	{
		new Fresh().Dispose();
		// The variables are set again after the throwaway disposal, pointing at this test's
		// DataDir and its gameup subfolder, so the restarted game reads the same saves and the
		// same service data as before.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("GAMEUP_DIR", Path.Combine(DataDir, "gameup"));
		Host.Reset();
		// The single step after StartGame gives the first frame a chance to run before callers
		// read profile fields or slots.
		StartGame();
		Host.Step();
	}

	// A click as the program makes it: then one frame.
	static bool Click(string name)
	{
		// The result is Host.Click's own. Callers assert it true, and false where the button must
		// not take the click, such as NextPage on the last leaderboard page.
		bool done = Host.Click(name);
		Host.Step();
		return done;
	}

	static bool Active(string name) { return Host.FindActive(name) != null; }

	/// <summary>
	/// The button is held for one frame and released in the next, so the game sees the press and
	/// the release in separate frames.
	/// </summary>
	static void Tap(string button)
	{
		Host.SetButton(button, true);
		Host.Step();
		Host.SetButton(button, false);
		Host.Step();
	}

	// From the main menu (or a reloading arena): SpanishArena with Cannonball, then the unsteered shot of the sample session up to the results.
	static ResultsPanel PlayToResults(bool fromMenu = true)
	{
		// With fromMenu false the arena is already reloading after ReplayButton, so the menu
		// clicks are skipped and only the wait for InGameSetup and the shot remain.
		if (fromMenu)
		{
			// Its first full letter set was already celebrated: the cutscene is the landing job's.
			GameProgress.SetVariable("CutsceneShownSpanishArenaFinished", true);
			Assert.True(Click("PlayButton"));
			Assert.True(Click("SpanishArena"));
			// 2.5 s covers the move from level selection to character selection; other tests find
			// charselect active after the same wait.
			Host.Run(2.5f);
			Assert.True(Click("Cannonball"));
		}
		// InGameSetup is loaded alongside the arena, so its being loaded marks the arena as
		// entered; the wait gives up after 10 s.
		Assert.True(Host.RunUntil(() => SceneManager.GetSceneByName("InGameSetup").isLoaded, 10));
		Host.Run(3);
		// As in the play tests, the first Jump ends the camera tour and the second, once aiming is
		// enabled, fires. No axis is ever set, which is what makes the shot unsteered.
		Tap("Jump");
		Host.Run(2);
		Tap("Jump");
		// Find is checked for null before IsActivated is read, since the panel may not exist yet;
		// the wait gives up after 60 s.
		Assert.True(Host.RunUntil(() => IPanel.Find<ResultsPanel>() != null && IPanel.Find<ResultsPanel>().IsActivated, 60));
		return IPanel.Find<ResultsPanel>();
	}

	[Fact]
	public void FirstStartMakesProfileOneAndItsNameAndEmailSurviveARestart()
	{
		StartGame();
		Host.Step();
		// An empty data folder gives slot 1 and profile 1 on the first start.
		Assert.Equal(1, GameProgress.CurrentSlot);
		Assert.Equal(1, UserProfile.LastLoaded);
		Assert.True(Host.Type("NameInput", "Bob_4 2!"));
		Assert.True(Host.Type("EmailInput", "bob@example.com"));
		// Typing "Bob_4 2!" stores "Bob4 2": the underscore and the exclamation mark are dropped,
		// while letters, digits and the space are kept. The email is kept as typed.
		Assert.Equal("Bob4 2", UserProfile.Current.Name);

		Restart();
		Assert.Equal(1, GameProgress.CurrentSlot);
		// After the restart the inputs show the stored values rather than what was typed in the
		// previous run.
		Assert.Equal("Bob4 2", Host.FindActive("NameInput").GetComponent<InputField>().text);
		Assert.Equal("bob@example.com", Host.FindActive("EmailInput").GetComponent<InputField>().text);
		// Every test in these files ends by requiring that the host counted no exception during
		// the whole run.
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void LevelSelectionShowsRecordsRefusesLockedArenasSellsBlackForestAndSelectsAnUnlockedOne()
	{
		StartGame();
		Host.Step();
		// Newly unlocked, stored as the level end stores it.
		GameProgress.SetVariable("UnlockedStateBlackForest", 5f);
		GameProgress.SetVariable("UnlockedStateParis", 5f);
		GameLevel paris = GameLevel.Get((int)CF_GameArenas.Paris);
		// Paris records: 125 s of time and rank 2 are what the card must turn into text and stars.
		paris.BestScore = 1234;
		paris.BestTime = 125;
		paris.BestAltitude = 40;
		paris.BestRank = 2;
		Click("PlayButton");
		var card = Host.FindActive("LevelParis").GetComponent<LevelPanel>();
		// 125 s shows as "2:05", two minutes and five seconds with the seconds padded; the
		// altitude gets an "m" suffix.
		Assert.Equal(new[] { "1234", "2:05", "40m" }, new[] { card.scoreText.text, card.timeText.text, card.altitudeText.text });
		// Rank 2 lights the first two of the three stars.
		Assert.Equal(new[] { true, true, false }, card.stars.Select(s => s.isOn));
		// While the variable holds 5 the card is still locked; after the 3 s wait it opens and the
		// stored state is rewritten as Unlocked.
		Assert.True(card.Locked);
		Host.Run(3);
		Assert.False(card.Locked);
		Assert.Equal((int)UnlockedStates.Unlocked, GameProgress.GetVariable("UnlockedStateParis", 0));
		// SwissAlps has no unlock variable set, so it stays locked.
		Assert.True(Host.FindActive("LevelSwissAlps").GetComponent<LevelPanel>().Locked);
		Assert.True(Click("BackButton"));
		Assert.True(IPanel.Find<MainMenuPanel>().IsActivated);
		// The main menu has no back button of its own.
		Assert.False(Active("BackButton"));
		Click("PlayButton");

		Click("SwissAlps");
		Host.Run(2.5f);
		// Clicking the locked SwissAlps selects nothing, so level selection is still shown 2.5 s
		// later.
		Assert.True(IPanel.Find("levelselect").IsActivated);
		// Held U lets a locked arena be picked, but not past the buy screen.
		Host.SetKey(KeyCode.U, true);
		// BlackForest leads to the buy screen even though its state was set to 5 like Paris.
		Click("BlackForest");
		Host.Run(2.5f);
		var buy = IPanel.Find<BuyFullVersionScreen>();
		Assert.True(buy.IsActivated);
		Assert.True(Click("BuyStore"));
		// BuyStore opens the configured full-version URL and closes the screen.
		Assert.Equal(LoadConfigDynamic.FullversionURL, Host.LastOpenedURL);
		Assert.False(buy.IsActivated);
		// The refused pick leaves the selection at SpanishArena.
		Assert.Equal(CF_GameArenas.SpanishArena, GameLevel.Selected.Level);
		Assert.True(IPanel.Find("levelselect").IsActivated);
		Click("SwissAlps");
		// With U still held, SwissAlps is selected and leads on to character selection.
		Assert.Equal(CF_GameArenas.SwissAlps, GameLevel.Selected.Level);
		Host.Run(2.5f);
		Assert.True(IPanel.Find("charselect").IsActivated);
		Assert.True(Click("BackButton"));
		Host.Run(2.5f);
		Host.SetKey(KeyCode.U, false);
		// Once U is released, SwissAlps is refused again and level selection stays.
		Click("SwissAlps");
		Host.Run(2.5f);
		Assert.True(IPanel.Find("levelselect").IsActivated);

		Click("Paris");
		Assert.Equal(CF_GameArenas.Paris, GameLevel.Selected.Level);
		// The Paris background shows as soon as Paris is clicked, before the 2.5 s move to
		// character selection.
		Assert.True(Active("BackgroundParis"));
		Host.Run(2.5f);
		Assert.True(IPanel.Find("charselect").IsActivated);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void CharacterSelectionRefusesALockedCharacterAndAnUnlockedPickLoadsTheArena()
	{
		StartGame();
		Host.Step();
		// Ed is unlocked through the same variable form the levels use, stored as an int.
		GameProgress.SetVariable("UnlockedStateEd", (int)UnlockedStates.Unlocked);
		Click("PlayButton");
		Click("SpanishArena");
		Host.Run(2.5f);
		Assert.True(IPanel.Find("charselect").IsActivated);
		Assert.True(Host.FindActive("CharacterBockli").GetComponent<CharacterPanel>().Locked);

		// A click on the locked Bockli changes nothing: the menu scene stays and the character
		// remains Cannonball.
		Click("Bockli");
		Host.Run(2.5f);
		Assert.Equal("MenuPanels", SceneManager.GetActiveScene().name);
		Assert.Equal(CF_Characters.Cannonball, UserProfile.Current.Character);

		Click("Ed");
		Assert.Equal(CF_Characters.Ed, UserProfile.Current.Character);
		// Ed becomes current at once, and his card's model has an IdleSelect trigger to play.
		Assert.True(Host.FindActive("CharacterEd").GetComponent<CharacterInGUI>().player.Character.GetComponent<Animator>().HasTrigger("IdleSelect"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "SpanishArena" && SceneManager.GetSceneByName("InGameSetup").isLoaded, 10));
		// The menu scene is unloaded once the arena and InGameSetup are in.
		Assert.False(SceneManager.GetSceneByName("MenuPanels").isLoaded);
		Assert.True(Host.RunUntil(() => Scenes.ScenePlayer.Initialized, 10));
		Assert.Equal("Model_Ed", Scenes.ScenePlayer.Character.name);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void ResultsShowTheLevelRemindOfTheEmailUnlockTheNextCharacterAndLeadOn()
	{
		StartGame();
		Host.Step();
		// The results treat this address as not valid: the reminder pop-up below shows for it.
		Host.Type("EmailInput", "x@y");
		ResultsPanel results = PlayToResults();
		GameLevel level = GameLevel.Selected;
		// On this first play the level's best values are those of this run, so the results must
		// show the same numbers.
		Assert.Equal(level.BestScore.ToString(), results.scoreText.text);
		Assert.Matches(@"^\d+:\d\d$", results.timeText.text);
		Assert.Equal(level.BestAltitude + "m", results.altitudeText.text);
		// The unsteered shot reaches rank 3, so every star, the flag and the landing-target
		// toggles are on.
		Assert.Equal(3, level.BestRank);
		Assert.All(results.stars, s => Assert.True(s.isOn));
		Assert.True(results.flagToggle.isOn && results.landingTargetToggle.isOn);
		Assert.True(Active("ResultLetters"));

		Assert.True(results.noValidEmailPopUp.IsActivated);
		// DontShowAgain before closing keeps the reminder hidden on the replay below.
		Click("DontShowAgain");
		Click("EmailReminderClose");
		Assert.False(results.noValidEmailPopUp.IsActivated);
		Host.Run(2.5f);
		Assert.True(results.charUnlockPanel.IsActivated);
		// Bockli moves to Available, which the character card later treats as no longer locked.
		Assert.Equal((int)UnlockedStates.Available, GameProgress.GetVariable("UnlockedStateBockli", 0));
		Click("UnlockedClose");

		Assert.True(Click("ReplayButton"));
		// The panel's object is destroyed when the arena reloads; Unity's overloaded bool test
		// turns that into false.
		Assert.True(Host.RunUntil(() => !results, 10));
		results = PlayToResults(false);
		Host.Run(2.5f);
		// On the replay neither pop-up returns: the reminder was dismissed for good and Bockli was
		// already unlocked.
		Assert.False(results.noValidEmailPopUp.IsActivated);
		Assert.False(results.charUnlockPanel.IsActivated);

		Assert.True(Click("LevelSelectionButton"));
		Assert.True(Host.RunUntil(() => IPanel.Find("levelselect") != null && IPanel.Find("levelselect").IsActivated, 10));
		Click("SpanishArena");
		Host.Run(2.5f);
		Assert.False(Host.FindActive("CharacterBockli").GetComponent<CharacterPanel>().Locked);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void LeaderboardsShowTheSubmittedLandingAndOfflineTheLocalBest()
	{
		// Rank, name and score of one row, so a row compares in one assertion.
		string[] Texts(LeaderboardsEntry e) { return new[] { e.rankText.text, e.nameText.text, e.scoreText.text }; }
		StartGame();
		Host.Step();
		Host.Type("NameInput", "Bob");
		Host.Type("EmailInput", "bob@example.com");
		ResultsPanel results = PlayToResults();
		string score = results.scoreText.text;
		Assert.True(Click("LeaderboardsButton"));
		var board = IPanel.Find<LeaderboardsPanel>();
		Assert.True(board.IsActivated);
		// playerEntry is the fixed own row and first is the top row of the list; with Bob the only
		// scorer both read #1.
		LeaderboardsEntry own = board.playerEntry, first = board.entriesContainer.GetComponentsInChildren<LeaderboardsEntry>()[0];
		Assert.Equal(new[] { "#1", "Bob", score }, Texts(own));
		Assert.Equal(new[] { "#1", "Bob", score }, Texts(first));
		// The list row that belongs to the player has its name in selectedColor.
		Assert.Equal(first.selectedColor, first.nameText.color);
		// Infinite has no online board: Bob's own row (no score there yet) over the scores kept on this device.
		Assert.True(Click("TabInfinite"));
		Assert.False(Active("LoadingScores"));
		Assert.Equal(new[] { "#-", "Bob", "-" }, Texts(own));
		Assert.True(Click("LeaderboardsClose"));
		// Closing the board leaves the results panel fully visible again.
		Assert.Equal(1f, results.GetComponent<CanvasGroup>().alpha);

		// After a restart the service still knows the stored account. Eight players (other profiles) score higher: Bob's row
		// stands fourth on the second page, the last one.
		Restart();
		// Profiles 2 to 9 are loaded one after another, each becoming Current before its name,
		// email and score are set. Their scores run from score + 1 to score + 8, so Ann8 is
		// highest and Bob is ninth.
		for (int i = 1; i <= 8; i++)
		{
			UserProfile.Get(i + 1, true).Load();
			UserProfile.Current.Name = "Ann" + i;
			UserProfile.Current.Email = "ann@example.org";
			GameProgress.HighscoreLevelAdd(int.Parse(score) + i, 3, "SpanishArena", "char", "0", "time", "9", "alt", "9");
		}
		// Profile 1 is Bob, loaded back before the board opens.
		UserProfile.Get(1).Load();
		Assert.True(Click("LeaderboardsButton"));
		board = IPanel.Find<LeaderboardsPanel>();
		// The row objects are fetched once; the same objects show the next page's text after
		// NextPage.
		LeaderboardsEntry[] rows = board.entriesContainer.GetComponentsInChildren<LeaderboardsEntry>();
		Assert.Equal(new[] { "#9", "Bob", score }, Texts(board.playerEntry));
		Assert.True(Click("NextPage"));
		// Rank 9 as the fourth row of page 2 means five rows per page: 9 − 5 = 4.
		Assert.Equal(new[] { "#9", "Bob", score }, Texts(rows[3]));
		Assert.Equal(rows[3].selectedColor, rows[3].nameText.color);
		// The second page is the last, so NextPage refuses the click.
		Assert.False(Click("NextPage"));
		Assert.True(Click("PreviousPage"));
		Assert.Equal(new[] { "#1", "Ann8" }, Texts(rows[0]).Take(2));
		Assert.True(Click("LeaderboardsClose"));

		// A service that has lost the stored account refuses the login: no session, so the local best is shown.
		Directory.Delete(Path.Combine(DataDir, "gameup"), true);
		Restart();
		Assert.True(Click("LeaderboardsButton"));
		board = IPanel.Find<LeaderboardsPanel>();
		Assert.True(Active("ScoresError"));
		// With no session the rank is "#-" while the score is the best kept on this device.
		Assert.Equal(new[] { "#-", "Bob", score }, Texts(board.playerEntry));
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void LevelStartAndEndEventsReachTheAnalyticsServiceAndAttributionStarts()
	{
		var received = new ConcurrentQueue<string>();
		// received collects whatever the listener records; the listener is closed in finally even
		// when an assertion fails.
		HttpListener http = Listen(received);
		try
		{
			// Log captures the output written during startup, where the attribution launch call is
			// reported.
			string log = Log(() => { StartGame(); Host.Step(); });
			Assert.Contains("[AppsFlyer] trackAppLaunch", log);
			PlayToResults();
			// Only requests under "/track/?data=" count. Substring(13) drops that 13-character
			// prefix, and the rest is URL-unescaped, base64-decoded, read as UTF-8 and parsed as
			// JSON.
			JsonElement[] events = received.Where(u => u.StartsWith("/track/?data=")).Select(u => JsonDocument.Parse(
				Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(u.Substring(13))))).RootElement).ToArray();
			// Exactly two tracked events arrive, start then end.
			Assert.Equal(new[] { "Level started", "Level ended" }, events.Select(e => e.GetProperty("event").GetString()));
			JsonElement start = events[0].GetProperty("properties"), end = events[1].GetProperty("properties");
			string id = PlayerPrefs.GetString("UniqueID", "");
			// The start event only has to carry a distinct_id; the end event's must equal the
			// stored UniqueID pref.
			Assert.True(start.TryGetProperty("distinct_id", out _));
			Assert.Equal(new[] { "YOUR_MIXPANEL_TOKEN", "SpanishArena", "Cannonball" },
				new[] { "token", "level", "character" }.Select(k => start.GetProperty(k).GetString()));
			// Every end property is compared as a string, including the score, the star count "3"
			// and the six letters joined by commas.
			Assert.Equal(new[] { id, GameLevelProgress.Score.ToString(), "3", "F,I,E,S,T,A" },
				new[] { "distinct_id", "score", "stars collected", "letters collected" }.Select(k => end.GetProperty(k).GetString()));
			Assert.Equal(0, Host.ExceptionCount);
		}
		finally { http.Close(); }
	}

	[Fact]
	public void ControlsHelpAndCreditsOverlaysOpenAndClose()
	{
		StartGame();
		Host.Step();
		Assert.True(Click("ControlsButton"));
		Assert.True(Active("KeyboardHelp"));
		// The keyboard help is the first tab shown, and the mobile section stays hidden on this
		// host.
		Assert.False(Active("Mobile"));
		// MouseTab swaps the keyboard help for the mouse help.
		Assert.True(Click("MouseTab"));
		Assert.True(Active("MouseHelp"));
		Assert.False(Active("KeyboardHelp"));
		Assert.True(Click("ControlsClose"));
		Assert.False(Active("ControlsHelp"));
		Assert.True(Click("CreditsButton"));
		Assert.True(Active("Credits"));
		Assert.True(Click("CreditsClose"));
		Assert.False(Active("Credits"));
		Assert.Equal(0, Host.ExceptionCount);
	}
}
