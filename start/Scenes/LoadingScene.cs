using System;
using UnityEngine;
using UnityEngine.EventSystems;
using static Build;

/// <summary>"Loading", "Leaderboards", "Cutscenes" and the "Cutscene_&lt;name&gt;" scenes.</summary>
public static partial class Scenes
{
	// The loading screen is the scene's root (it keeps its root across the next load, and the arriving
	// scene destroys it), with its block animation; the assistant reports to the additive loader.
	static void Loading()
	{
		var panel = Canvas("Loading").Add<LoadingPanel>();
		Text("Text", panel.transform, "Loading...");
		var animation = Add<LoadingAnimation>("LoadingAnimation", panel.transform, true);
		animation.updateTime = 0.2f;
		animation.numberOfBlocks = 3;
		animation.blocks = Array.ConvertAll(new int[5], i => Group("Block", animation.transform));
		Go("LoadingAssistant").Add<SceneLoaderAssistant>();
		Go("LoadingAudio").Add<LevelAudioStart>().levelMusic = Clips.Background.Loading;
	}

	// Loaded once and kept: the leaderboards with arena tabs, the player's row, a page of rows, paging.
	static void Leaderboards()
	{
		var board = Add<LeaderboardsPanel>("Leaderboards", Canvas("LeaderboardsCanvas").transform, true);
		var t = board.transform;
		var arenas = (CF_GameArenas[])Enum.GetValues(typeof(CF_GameArenas));
		board.levelButtons = Array.ConvertAll(arenas, a => { var b = Btn("Tab" + a, t, () => board.SetLeaderboard((int)a)); States(b); return b; });
		board.playerEntry = Entry("PlayerEntry", t);
		board.entriesContainer = Ui("Entries", t).transform;
		for (int i = 1; i <= 5; i++) Entry("Entry" + i, board.entriesContainer);
		board.loadingContainer = Text("LoadingScores", t, "Loading scores...").transform;
		board.errorContainer = Text("ScoresError", t, "Scores are not available").transform;
		board.loadingContainer.gameObject.SetActive(false);
		board.errorContainer.gameObject.SetActive(false);
		board.nextPage = Btn("NextPage", t);
		board.previousPage = Btn("PreviousPage", t);
		Btn("LeaderboardsClose", t, board.Deactivate);
	}

	static LeaderboardsEntry Entry(string name, Transform parent)
	{
		var e = Add<LeaderboardsEntry>(name, parent, true);
		e.rankText = Text("Rank", e.transform);
		e.nameText = Text("Name", e.transform);
		e.scoreText = Text("Score", e.transform);
		e.unselectedColor = Color.white;
		e.selectedColor = Color.yellow;
		return e;
	}

	// The cutscene host: plays the cutscene scene, then announces the unlocked arena.
	static void CutsceneHost()
	{
		Go("EventSystem").Add<EventSystem>();
		var manager = Canvas("Cutscenes").Add<CutsceneManager>();
		var unlocked = manager.unlockedPanel = Add<UnlockedPanel>("ArenaUnlocked", manager.transform, true);
		unlocked.Set("text", Text("Text", unlocked.transform));
		Btn("UnlockedClose", unlocked.transform, unlocked.Button_Close);
	}

	// A cutscene: a camera animation of a few seconds.
	static void CutsceneClip()
	{
		var camera = Cam("CutsceneCamera", null, true).gameObject;
		var animation = camera.Add<Animation>();
		animation.clip = new AnimationClip { length = 3f };
		camera.Add<CutsceneAnimator>().cameraAnimation = animation;
	}
}
