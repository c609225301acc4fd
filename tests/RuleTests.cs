// Rules and branches of the save system, sequences, panel registry and animators, online scores, analytics and profiles.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests : GameTest
{
	/// <summary>
	/// Asks for ten rows from the given start and returns whatever the callback hands over, with
	/// its start index in from. The result is read right after the call, so it is filled only when
	/// HighscoreLevelGet calls back before returning; if no callback runs, from stays -2 and the
	/// rows stay null.
	/// </summary>
	static GPHighscore[] Highscores(string type, int start, out int from)
	{
		GPHighscore[] rows = null;
		int first = -2;
		GameProgress.HighscoreLevelGet(start, 10, (s, h) => { first = s; rows = h; }, null, type);
		from = first;
		return rows;
	}

	[Fact]
	public void VariablesLiveInTheLoadedSlotOrGloballyAndReadAsTheAskedType()
	{
		// No slot is loaded yet, so this value is not readable afterwards: the read below falls
		// back to its default of 7.
		GameProgress.SetVariable("Coins", 3);
		Assert.Equal(7, GameProgress.GetVariable("Coins", 7));
		GameProgress.GetSlot(1, true);
		GameProgress.GetSlot(2, true);
		GameProgress.LoadSlot(1);
		GameProgress.SetVariable("UnlockedStateParis", 5f);
		GameProgress.SetVariable("Height", 2.7f);
		GameProgress.SetVariable("TutorialFinished", true);
		GameProgress.SetVariable("name", "Ann");
		GameProgress.SetGlobalVariable("musicVolume", 0.25f);
		// Values come back converted to the asked type: 5f reads as 5, and 2.7f reads as 2.
		Assert.Equal(5, GameProgress.GetVariable("UnlockedStateParis", 0, SaveDepth.Slot));
		Assert.Equal(2, GameProgress.GetVariable("Height", 0));
		Assert.True(GameProgress.GetVariable("TutorialFinished", false));
		// A string stored under a name asked for as int yields the default, and a global variable
		// is not visible through GetVariable.
		Assert.Equal(9, GameProgress.GetVariable("name", 9));
		Assert.Equal(-1f, GameProgress.GetVariable("musicVolume", -1f));
		// Slot 2 sees none of slot 1's variables.
		GameProgress.LoadSlot(2);
		Assert.Equal(0, GameProgress.GetVariable("UnlockedStateParis", 0));
		// After Host.Reset, the global value and slot 1's variables are both still readable.
		Host.Reset();
		Assert.Equal(0.25f, GameProgress.GetGlobalVariable("musicVolume", 0.8f));
		GameProgress.LoadSlot(1);
		Assert.Equal("Ann", GameProgress.GetVariable("name", ""));
	}

	[Fact]
	public void HighscoresKeepTheBestFirstCutToTheCountAndPassThroughTheHooks()
	{
		GameProgress.GetSlot(1, true);
		GameProgress.LoadSlot(1);
		// Four scores go into a list kept to three, so 20 drops out and the rest are returned best
		// first with ranks 1 to 3.
		foreach (int score in new[] { 50, 80, 20, 65 })
			GameProgress.HighscoreLevelAdd(score, 3, "Paris", "name", "J;o|&=" + score);
		int from;
		GPHighscore[] rows = Highscores("Paris", 0, out from);
		Assert.Equal(new[] { 80, 65, 50 }, rows.Select(h => h.score));
		Assert.Equal(new[] { 1, 2, 3 }, rows.Select(h => h.rank));
		Assert.Equal("J;o|&=65", rows[1]["name"]);
		// Starting at index 2 returns only the third row, and the callback reports 2 as the start.
		Assert.Equal(new[] { 50 }, Highscores("Paris", 2, out from).Select(h => h.score));
		Assert.Equal(2, from);

		string asked = null;
		// Two add hooks: the first records the type and score it was given, and the second answers
		// false. With that false answer, 99 stays out of the local list, as the 80 at the top
		// further down shows.
		GameProgress.HighscoreAddHook += (h, type) => { asked = type + h.score; return true; };
		GameProgress.HighscoreAddHook += (h, type) => false;
		GameProgress.HighscoreLevelAdd(99, 3, "Paris");
		Assert.Equal("Paris99", asked);
		// A get hook replaces the result: it answers with start 7 and only the first local row,
		// and Highscores returns exactly that.
		GameProgress.HighscoreGetHook += (start, count, type, ok, error, local) => ok(7, local.Take(1).ToArray());
		Assert.Equal(new[] { 80 }, Highscores("Paris", 0, out from).Select(h => h.score));
		Assert.Equal(7, from);
	}

	[Fact]
	public void LevelRecordsOnlyRise()
	{
		GameProgress.GetSlot(1, true);
		GameProgress.LoadSlot(1);
		GameLevel paris = GameLevel.Get((int)CF_GameArenas.Paris);
		// Each best value only rises: writing 40 after 55 keeps 55, and rank 1 after 2 keeps 2,
		// because a lower number is also ignored.
		paris.BestScore = paris.BestTime = paris.BestAltitude = 55;
		paris.BestRank = 2;
		paris.BestScore = paris.BestTime = paris.BestAltitude = 40;
		paris.BestRank = 1;
		Assert.Equal(new[] { 55, 55, 55, 2 }, new[] { paris.BestScore, paris.BestTime, paris.BestAltitude, paris.BestRank });
		paris.BestScore = 70;
		Assert.Equal(70, paris.BestScore);
		// Records are per level; an untouched level reads 0.
		Assert.Equal(0, GameLevel.Get((int)CF_GameArenas.SwissAlps).BestScore);
	}

	[Fact]
	public void SequenceFinishesAfterEveryHandlerThatTookPart()
	{
		var reports = new List<Action>();
		// Builds a handler that records its done callback, offers no stop action and returns goOn
		// as its answer.
		Sequences.SequenceDelegate handler(bool goOn) => (string name, object starter, Action done, out Action stop) =>
		{
			reports.Add(done);
			stop = null;
			return goOn;
		};
		Sequences.RegisterSequenceHandler("Tour", handler(true));
		Sequences.RegisterSequenceHandler("Tour", handler(false));
		Sequences.RegisterSequenceHandler("Tour", handler(true));
		int finished = 0;
		// Only two of the three registrations leave a done callback here, and the play finishes
		// only after both have been called.
		Sequences.PlaySequence("Tour", this, () => finished++);
		Assert.Equal(2, reports.Count);
		reports[0]();
		Assert.Equal(0, finished);
		Assert.True(Sequences.IsSequenceActive("Tour"));
		// Playing a sequence that is already active throws, but the new caller's finish callback
		// still runs once (+10).
		Assert.Throws<Exception>(() => Sequences.PlaySequence("Tour", this, () => finished += 10));
		Assert.Equal(10, finished);
		reports[1]();
		Assert.Equal(11, finished);
		Assert.False(Sequences.IsSequenceActive("Tour"));
		// A name with no handlers finishes at once: 11 becomes 12.
		Sequences.PlaySequence("Nobody", this, () => finished++);
		Assert.Equal(12, finished);
		Assert.False(Sequences.IsSequenceActive("Nobody"));

		// A handler that reports at once doesn't end the play before the others have reported.
		Sequences.RegisterSequenceHandler("Jump", (string name, object starter, Action done, out Action stop) =>
		{
			stop = null;
			done();
			return true;
		});
		Sequences.RegisterSequenceHandler("Jump", handler(true));
		Sequences.PlaySequence("Jump", this, () => finished++);
		Assert.Equal(12, finished);
		Assert.True(Sequences.IsSequenceActive("Jump"));
		reports[reports.Count - 1]();
		Assert.Equal(13, finished);
		Assert.False(Sequences.IsSequenceActive("Jump"));

		// A play that no handler took part in (all unregistered, or all throwing) finishes at once.
		Sequences.SequenceDelegate gone = handler(true);
		Sequences.RegisterSequenceHandler("Gone", gone);
		Sequences.UnregisterSequenceHandler("Gone", gone);
		Sequences.RegisterSequenceHandler("Broken", (string name, object starter, Action done, out Action stop) => throw new InvalidOperationException());
		Sequences.PlaySequence("Gone", this, () => finished++);
		Sequences.PlaySequence("Broken", this, () => finished++);
		Assert.Equal(15, finished);
		Assert.False(Sequences.IsSequenceActive("Gone") || Sequences.IsSequenceActive("Broken"));
	}

	[Fact]
	public void StoppedSequenceCallsItsStopHandlersAndFinishes()
	{
		int stopped = 0, finished = 0;
		Sequences.RegisterSequenceHandler("Flag", (string name, object starter, Action done, out Action stop) =>
		{
			stop = () => stopped++;
			return true;
		});
		Sequences.PlaySequence("Flag", this, () => finished++);
		// Stopping runs the stop action each handler gave back, then the finish callback; a second
		// stop finds nothing active and returns false.
		Assert.True(Sequences.StopSequence("Flag"));
		Assert.Equal(1, stopped);
		Assert.Equal(1, finished);
		Assert.False(Sequences.IsSequenceActive("Flag"));
		Assert.False(Sequences.StopSequence("Flag"));
	}

	[Fact]
	public void PanelsAreFoundByTypeAndNameAndDestroyedOnesSkipped()
	{
		IPanel menu = new GameObject("Menu").AddComponent<IPanel>();
		IPanel credits = new GameObject("Credits").AddComponent<IPanel>();
		OverlayPanel help = new GameObject("Help").AddComponent<OverlayPanel>();
		// A name lookup ignores case by default; with true as the second argument, the lowercase
		// name no longer finds "Credits".
		Assert.Same(credits, IPanel.Find("CREDITS"));
		Assert.Null(IPanel.Find("credits", true));
		Assert.Same(help, IPanel.Find<OverlayPanel>());
		Assert.Same(help, IPanel.Find("help"));
		// Asked for as IPanel by name, the OverlayPanel subclass is not returned, though an
		// untyped lookup by the same name finds it.
		Assert.Null(IPanel.Find<IPanel>("help"));
		menu.Activate();
		credits.Activate();
		// The panel activated last is the active one.
		Assert.Same(credits, IPanel.GetActivePanel());
		Object.Destroy(credits.gameObject);
		// Unity destroys objects at the end of the frame, so one step is needed before the
		// registry drops the panel and the active panel falls back to menu.
		Host.Step();
		Assert.Null(IPanel.Find("credits"));
		Assert.Same(menu, IPanel.GetActivePanel());
		Assert.Same(menu, IPanel.Find<IPanel>());
	}

	// A child animator that finishes half a second after it starts.
	class SlowAnimator : IPanelAnimator
	{
		/// <summary>
		/// Returns true to say it started; the callback comes from the coroutine, not from this
		/// call.
		/// </summary>
		public override bool Animate(IPanel panel, PanelAnimatorDelegate onFinish)
		{
			StartCoroutine(Finish(panel, onFinish));
			return true;
		}

		IEnumerator Finish(IPanel panel, PanelAnimatorDelegate onFinish)
		{
			yield return new WaitForSeconds(0.5f);
			onFinish(this, panel);
		}
	}

	[Fact]
	public void AnAnimatorGroupAnimatingAPanelAgainStopsItsEarlierRun()
	{
		var group = new GameObject("Group").AddComponent<PanelAnimatorGroup>();
		group.animators = new IPanelAnimator[] { new GameObject("Slow").AddComponent<SlowAnimator>() };
		IPanel panel = new GameObject("Panel").AddComponent<IPanel>();
		var finished = new List<string>();
		group.Animate(panel, (a, p) => finished.Add("first"));
		// The first run starts at 0 and would end at 0.5; the second starts at 0.25. After another
		// second only "second" has reported, so the first callback was dropped.
		Host.Run(0.25f);
		group.Animate(panel, (a, p) => finished.Add("second"));
		Host.Run(1);
		Assert.Equal(new[] { "second" }, finished);
	}

	[Fact]
	public void OnlineScoresNeedAnAccountAnEmailAndFallBackToTheLocalBest()
	{
		// Starting the game gives the profile an account email in the example domain, and Init
		// keeps that email rather than replacing it.
		StartGame();
		Host.Step();
		UserProfile profile = UserProfile.Current;
		string account = GameProgress.GetVariable<string>("GameUpEmail", null);
		Assert.EndsWith("@player-accounts.example", account);
		GameUpAPIHandler.Init(profile);
		Assert.Equal(account, GameProgress.GetVariable<string>("GameUpEmail", null));

		profile.Name = "Ann";
		// With a name but no email, Paris returns only the local score: start 0, rank -1.
		GameProgress.HighscoreLevelAdd(300, 3, "Paris", "char", "0", "time", "12", "alt", "40");
		int from;
		GPHighscore[] rows = Highscores("Paris", 0, out from);
		Assert.Equal(0, from);
		Assert.Equal(new[] { 300 }, rows.Select(h => h.score));
		Assert.Equal(-1, rows[0].rank);
		// No online board for Infinite: the own row (the local best), then the local scores.
		GameProgress.HighscoreLevelAdd(90, 3, "Infinite", "char", "0", "time", "5", "alt", "7");
		// Infinite returns the own row (local best 90) followed by the local score 90.
		Assert.Equal(new[] { 90, 90 }, Highscores("Infinite", 0, out from).Select(h => h.score));

		profile.Email = "ann@example.org";
		// Once an email is set, Paris returns the own row and the board row, both 200 with rank 1,
		// and the board row carries the profile name.
		GameProgress.HighscoreLevelAdd(200, 3, "Paris", "char", "0", "time", "9", "alt", "30");
		rows = Highscores("Paris", 0, out from);
		Assert.Equal(new[] { 200, 200 }, rows.Select(h => h.score));
		Assert.Equal(new[] { 1, 1 }, rows.Select(h => h.rank));
		Assert.Equal("Ann", rows[1]["name"]);

		// A wrong password makes the next query fail: the error callback runs once, start is -1,
		// and the single row is the local best of 300 with rank -1 under the profile name.
		GameProgress.SetVariable("GameUpPass", "wrong");
		GameUpAPIHandler.Init(profile);
		int errors = 0;
		GameProgress.HighscoreLevelGet(0, 10, (s, h) => { from = s; rows = h; }, (code, reason) => errors++, "Paris");
		Assert.Equal(1, errors);
		Assert.Equal(-1, from);
		Assert.Equal(new[] { 300 }, rows.Select(h => h.score));
		Assert.Equal(-1, rows[0].rank);
		Assert.Equal("Ann", rows[0]["name"]);
	}

	[Fact]
	public void AnalyticsEventsNeedATokenAndLowerCaseTheirKeys()
	{
		var received = new ConcurrentQueue<string>();
		HttpListener http = Listen(received);
		try
		{
			// Before StartGame, EndLevel sends nothing and creates no tracker object.
			MixpanelEvents.EndLevel(1, 1f, 1, new string[0]);
			Assert.Null(GameObject.Find("[Mixpanel Monobehaviour]"));
			MixpanelEvents.StartGame();
			MixpanelEvents.EndLevel(120, 33f, 2, new[] { "p", "a" });
			// Steps the host every 10 ms, for up to 500 tries, until three requests arrive; the
			// extra sleep lets any further request land before the count is checked.
			for (int i = 0; i < 500 && received.Count < 3; i++)
			{
				Host.Step();
				Thread.Sleep(10);
			}
			Thread.Sleep(200);
			string[] track = received.Where(u => u.StartsWith("/track/")).ToArray();
			Assert.Equal(3, received.Count);
			Assert.Single(track);
			// Following Mixpanel's HTTP API, the data parameter holds Base64-encoded JSON of the
			// event.
			JsonElement ev = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(track[0].Split("data=")[1]))).RootElement;
			Assert.Equal("Level ended", ev.GetProperty("event").GetString());
			JsonElement props = ev.GetProperty("properties");
			Assert.Equal("YOUR_MIXPANEL_TOKEN", props.GetProperty("token").GetString());
			// The score arrives as the string "120", and the letters are upper-cased and joined
			// with commas.
			Assert.Equal("120", props.GetProperty("score").GetString());
			Assert.Equal("P,A", props.GetProperty("letters collected").GetString());
			Assert.True(props.TryGetProperty("distinct_id", out _));
		}
		finally { http.Close(); }
	}

	// Counts the quit messages the application sends.
	class QuitProbe : MonoBehaviour
	{
		public int quits;
		void OnApplicationQuit() { quits++; }
	}

	[Fact]
	public void TheAnalyticsTrackerLetsTheApplicationQuit()
	{
		// With a tracker present, Application.Quit still reaches the host, and the probe gets two
		// quit messages.
		new GameObject("MixpanelTracker").AddComponent<MixpanelTracker>();
		var probe = new GameObject("Probe").AddComponent<QuitProbe>();
		Application.Quit();
		Host.Run(1);
		Assert.True(Host.QuitRequested);
		Assert.Equal(2, probe.quits);
	}

	[Fact]
	public void UserProfileFollowsTheLoadedSlot()
	{
		Assert.Null(UserProfile.Current);
		// Asking for profile 0 yields a profile whose Index is 1.
		UserProfile first = UserProfile.Get(0, true);
		Assert.Equal(1, first.Index);
		first.Load();
		first.Name = "Ann";
		UserProfile second = UserProfile.Get(2, true);
		second.Load();
		second.Name = "Bob";
		// Current follows the profile loaded last, and LoadSlot switches it back to slot 1.
		Assert.Equal("Bob", UserProfile.Current.Name);
		GameProgress.LoadSlot(1);
		Assert.Equal("Ann", UserProfile.Current.Name);
		// Deleting removes slot 1's profile, and Current falls back to Bob in slot 2.
		UserProfile.Current.Delete();
		Assert.Null(UserProfile.Get(1));
		Assert.Equal("Bob", UserProfile.Current.Name);
	}
}
