// The jobs without a menu of their own: the frame-rate quality manager, the editor helpers, the additive scene loader.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Build;

public partial class MenuJobTests
{
	[Fact]
	public void FrameRateManagerCountsFramesAndLowersQualityByPriorityUntilTheRateIsMet()
	{
		// An empty scene, so the quality manager runs with nothing else in the frame.
		Host.RegisterScene("Empty", () => { });
		Host.Start("Empty");
		QualityFramerateManager.InitializeFrameRateManager(true);
		var ran = new List<string>();
		// The first character of each name, read as a digit, is the priority: "1" gives 1, "5a"
		// and "5b" give 5, "3" gives 3.
		foreach (string m in new[] { "1", "5a", "3", "5b" })
			QualityFramerateManager.AddFrameImprovingMethod(m[0] - '0', () => ran.Add(m));
		Host.Run(1);
		// 16.67 ms per frame is 1000 / 60, so the host runs at 60 frames per second.
		Assert.Equal("16.67 ms/frame\n60 FPS", GameObject.Find("Textfield").GetComponent<Text>().text);

		QualityFramerateManager.AnalyseFrameRate(30);
		Assert.True(Host.RunUntil(QualityFramerateManager.AnalysisDone, 5));
		// A 30 fps target is already met at 60 fps, so no method runs.
		Assert.Empty(ran);
		QualityFramerateManager.AnalyseFrameRate(90);
		// A 90 fps target can't be met, so the analysis is still running right after the call.
		Assert.False(QualityFramerateManager.AnalysisDone());
		Assert.True(Host.RunUntil(QualityFramerateManager.AnalysisDone, 10));
		// Methods run from the highest priority down; the two of priority 5 run in the order they
		// were added.
		Assert.Equal(new[] { "5a", "5b", "3", "1" }, ran);
		Assert.Equal(0, Host.ExceptionCount);

		// On the mobile host the level start analyses its frame rate against 30 fps; at 20 fps (time three times
		// as fast) it lowers the resolution, to 0.75 first, then to 0.5.
		Host.Reset();
		StartGame(mobile: true);
		Host.Step();
		Assert.True(Click("PlayButton") && Click("SpanishArena"));
		Host.Run(2.5f);
		Assert.True(Click("Cannonball"));
		Assert.True(Host.RunUntil(() => GameLevelManager.Instance != null, 10));
		Assert.False(QualityFramerateManager.AnalysisDone());
		// Set only once the level manager exists, so the loading and tour frames are not slowed
		// down.
		Time.timeScale = 3;
		string log = Log(() => Assert.True(Host.RunUntil(QualityFramerateManager.AnalysisDone, 10)));
		// 1440x810 is 0.75 of 1920x1080 (1920 × 0.75 = 1440, 1080 × 0.75 = 810) and 960x540 is
		// half of it; the 0.75 step must be logged first.
		int first = log.IndexOf("RESOLUTION IS NOW 0.75 / 1440x810");
		Assert.True(first >= 0 && first < log.IndexOf("RESOLUTION IS NOW 0.5 / 960x540"));
		Assert.Contains("Optimization stopped, no more methods.", log);
		// After the last step no method remains, and the width stays at the half resolution.
		Assert.Equal(960, Screen.width);
	}

	/// <summary>
	/// DeclaringType.Name + "." + method name: the same form as the keys of on and check.
	/// </summary>
	static string Key(MethodInfo m) { return m.DeclaringType.Name + "." + m.Name; }

	static Transform[] Children(Component parent, params Vector3[] at)
	{
		// One child per given position, named Child0, Child1 and so on in order, placed at that
		// position under parent.
		return at.Select((p, i) => Go("Child" + i, parent).At(p.x, p.y, p.z).transform).ToArray();
	}

	/// <summary>
	/// Vectors count as equal within 0.01 units; the message shows both on failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

	[Fact]
	public void EveryContextMenuToolDoesItsJobWhenCalledAsTheEditorDoes()
	{
		Scenes.RegisterAll();
		// on maps each tool's key to the component it is invoked on; check holds the assertions
		// run only after every tool has run. ScoreCounter has no check entry and is checked
		// through the log instead.
		var on = new Dictionary<string, Component>();
		var check = new Dictionary<string, Action>();
		Host.RegisterScene("Tools", () =>
		{
			var circle = Go("Circle").At(10, 0, 0).Add<SetInCircle>();
			circle.radius = 2;
			circle.type = SetInCircle.Position.flat;
			circle.allTransforms = Children(circle, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero);
			on["SetInCircle.setCircle"] = circle;
			// Four children on a flat circle of radius 2 around x 10 sit a quarter turn apart:
			// child 1 at centre + (0, 0, 2), child 2 at centre + (−2, 0, 0).
			check["SetInCircle.setCircle"] = () => { Near(new Vector3(10, 0, 2), circle.allTransforms[1].position); Near(new Vector3(8, 0, 0), circle.allTransforms[2].position); };

			var look = Go("Look").Add<DebugCameraLookAt>();
			look.lookAt = Go("Target").At(0, 5, 5).transform;
			on["DebugCameraLookAt.UpdateLookAt"] = look;
			// From the origin to (0, 5, 5) the forward direction is (0, 1, 1) normalized.
			check["DebugCameraLookAt.UpdateLookAt"] = () => Near(new Vector3(0, 1, 1).normalized, look.transform.forward);

			var coin = Go("Coin").Add<PlayerPickup>();
			coin.gameObject.Sphere(1);
			var visuals = coin.gameObject.Add<PlayerCoinPickupVisuals>();
			// Silver is index 1 of the three arrays, so the coin should take value 50, collider
			// radius 2 and only the second visual active.
			visuals.type = PlayerCoinPickupVisuals.CoinType.Silver;
			visuals.SphereColliderSize = Arr(1f, 2f, 3f);
			visuals.ValueForType = Arr(100, 50, 25);
			visuals.coinTypeVisuals = Children(coin, Vector3.zero, Vector3.zero, Vector3.zero).Select(t => t.gameObject).ToArray();
			visuals.pickUpVisual = visuals.coinTypeVisuals[0].transform;
			on["PlayerCoinPickupVisuals.SetCoinType"] = visuals;
			check["PlayerCoinPickupVisuals.SetCoinType"] = () =>
			{
				Assert.Equal(50, coin.score);
				Assert.Equal(2f, coin.GetComponent<SphereCollider>().radius);
				Assert.Equal(new[] { false, true, false }, visuals.coinTypeVisuals.Select(g => g.activeSelf));
			};
			Go("Pickup").Add<PlayerPickup>().score = 100;
			var hidden = Go("HiddenPickup").Add<PlayerPickup>();
			hidden.score = 1000;
			// The TOTALSCORE:150 expected below is this pickup's 100 plus the coin's 50 from its
			// silver type; the inactive 1000 is left out.
			hidden.gameObject.SetActive(false);
			on["ScoreCounter.CountScore"] = Go("Counter").Add<ScoreCounter>();

			var pad = Go("Pad").At(0, 0, 0).Add<Rigidbody>().gameObject.Add<PlayerBouncePad>();
			pad.lookAt = Go("PadTarget").At(0, 0, 10).transform;
			on["PlayerBouncePad.LookAtItem"] = pad;
			// The pad's up axis is turned toward the target straight along +z.
			check["PlayerBouncePad.LookAtItem"] = () => Near(Vector3.forward, pad.transform.up);

			var size = Go("Sizes").Add<RandomizeSize>();
			size.minWidth = 1; size.maxWidth = 2; size.minHeight = 3; size.maxHeight = 4;
			Transform[] sized = Children(size, Vector3.zero, Vector3.zero);
			on["RandomizeSize.SetRandom"] = size;
			check["RandomizeSize.SetRandom"] = () =>
			{
				Assert.Equal(Vector3.one, size.transform.localScale);
				// The parent's scale is left alone; each child gets equal x and y in [1, 2] and z
				// in [3, 4].
				Assert.All(sized, t => Assert.True(t.localScale.x == t.localScale.y && t.localScale.x >= 1 && t.localScale.x <= 2 && t.localScale.z >= 3 && t.localScale.z <= 4));
			};

			var set = States(Btn("SetState", null));
			set.transitions[0].colors = new ColorBlock { normalColor = Color.red };
			on["SelectableTransitionStates.SetCurrentState"] = set;
			// SetCurrentState copies the first transition's colors onto the button.
			check["SelectableTransitionStates.SetCurrentState"] = () => Assert.Equal(Color.red, set.GetComponent<Button>().colors.normalColor);
			var add = States(Btn("AddState", null));
			add.GetComponent<Button>().colors = new ColorBlock { normalColor = Color.green };
			on["SelectableTransitionStates.AddCurrentState"] = add;
			// AddCurrentState stores the button's current colors, which the check finds at index 2
			// of transitions.
			check["SelectableTransitionStates.AddCurrentState"] = () => Assert.Equal(Color.green, add.transitions[2].colors.normalColor);

			var houses = Go("Houses").Add<ScatterHouses>();
			// A child with a child of its own, so Clear must leave no child at all under Houses.
			Children(Children(houses, Vector3.zero, Vector3.zero)[0], Vector3.zero);
			on["ScatterHouses.Clear"] = houses;
			check["ScatterHouses.Clear"] = () => Assert.Equal(0, houses.transform.childCount);
			var scatter = Go("Scatter").Add<ScatterHouses>();
			scatter.numberOfHouses = 5;
			scatter.width = scatter.depth = 8;
			scatter.raycastHeight = 50;
			scatter.groundLayer = 1;
			scatter.obj = Go("HouseModel").At(100, 100, 100).transform;
			scatter.minWidth = 1; scatter.maxWidth = 2; scatter.minHeight = 3; scatter.maxHeight = 4;
			on["ScatterHouses.Scatter"] = scatter;
			check["ScatterHouses.Scatter"] = () =>
			{
				Assert.Equal(5, scatter.transform.childCount);
				// An 8 by 8 area centred on the origin keeps |x| and |z| within 4; houses rest on
				// the ground's top at y 0 and take the same scale ranges as RandomizeSize.
				Assert.All(scatter.GetComponentsInChildren<Transform>().Skip(1), t => Assert.True(Mathf.Abs(t.position.y) < 0.01f
					&& Mathf.Abs(t.position.x) <= 4 && Mathf.Abs(t.position.z) <= 4 && t.localScale.x == t.localScale.y
					&& t.localScale.x >= 1 && t.localScale.x <= 2 && t.localScale.z >= 3 && t.localScale.z <= 4, t.position + " " + t.localScale));
				// Off the ground no house is placed.
				scatter.transform.position = new Vector3(200, 0, 0);
				// At x 200 the area lies beyond the 20 by 20 ground, so the count stays at the 5
				// already placed.
				scatter.Scatter();
				Assert.Equal(5, scatter.transform.childCount);
			};

			var replace = Go("Replace").Add<ReplaceHouses>();
			replace.LowPolyHouse = Go("LowPolyHouse").At(50, 50, 50).transform;
			Transform[] old = Children(replace, new Vector3(1, 0, 0), new Vector3(2, 0, 3));
			old[1].rotation = Quaternion.Euler(0, 90, 0);
			old[1].localScale = new Vector3(2, 3, 4);
			on["ReplaceHouses.Replace"] = replace;
			check["ReplaceHouses.Replace"] = () =>
			{
				// The replaced children are destroyed, which Unity's equality reports as null.
				Assert.True(old[0] == null && old[1] == null);
				Assert.Equal(2, replace.transform.childCount);
				Transform[] now = { replace.transform.GetChild(0), replace.transform.GetChild(1) };
				Assert.All(now, t => Assert.Equal("LowPolyHouse(Clone)", t.name));
				Near(new Vector3(1, 0, 0), now[0].position);
				Near(new Vector3(2, 0, 3), now[1].position);
				Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), now[1].rotation) < 0.1f);
				Assert.Equal(new Vector3(2, 3, 4), now[1].localScale);
			};

			// A 2-unit-high box centred at y −1 puts the ground's top at y 0; it spans x and z
			// from −10 to 10.
			Go("Ground").At(0, -1, 0).Box(new Vector3(20, 2, 20));
			var height = Go("Heights").Add<SetOnHeight>();
			height.groundLayer = 1;
			Transform[] placed = Children(height, new Vector3(2, 7, 2), new Vector3(200, 7, 0));
			Children(placed[1], new Vector3(0, 0, 300));
			on["SetOnHeight.SetHeight"] = height;
			// The child at (2, 7, 2) drops onto the ground at y 0; the one at x 200 has no ground
			// under it and is destroyed.
			check["SetOnHeight.SetHeight"] = () => { Near(new Vector3(2, 0, 2), placed[0].position); Assert.True(placed[1] == null); };

			var turn = Go("Turn").Add<RandomizeRotation>();
			turn.transform.eulerAngles = new Vector3(10, 0, 0);
			turn.yRotMax = 30;
			on["RandomizeRotation.ChangeYRot"] = turn;
			// Only the y angle changes: x keeps its 10 and y stays within the 30 maximum.
			check["RandomizeRotation.ChangeYRot"] = () => Assert.True(Mathf.Abs(turn.transform.eulerAngles.x - 10) < 0.01f && turn.transform.eulerAngles.y <= 30.01f);

			var rig = Scenes.PlayerRig(Go("Rig"));
			// With auto initialization off, the rig is initialized by hand right after the scene
			// starts.
			rig.autoInitialize = false;
			var animations = rig.GetComponentInChildren<PlayerAnimationsController>();
			animations.animationToTest = CF_CharacterAnimations.LandSuccess;
			on["PlayerAnimationsController.TestAnimation"] = animations;
			check["PlayerAnimationsController.TestAnimation"] = () => Assert.True(rig.Character.GetComponent<Animator>().GetBool("LandSuccess"));

		});
		Host.Start("Tools");
		on["PlayerAnimationsController.TestAnimation"].GetComponentInParent<Player>().Initialize();
		Host.Step();

		// Every instance method declared in the game's assembly with ContextMenu. The key sets
		// must match exactly, so a tool with no entry in on fails here.
		MethodInfo[] tools = typeof(GameLevel).Assembly.GetTypes()
			.SelectMany(t => t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(m => m.IsDefined(typeof(ContextMenu), false)).ToArray();
		Assert.Equal(on.Keys.OrderBy(k => k), tools.Select(Key).OrderBy(k => k));
		string log = Log(() =>
		{
			// Each tool is invoked with no arguments on its registered component, inside Log so
			// its output can be searched.
			foreach (MethodInfo m in tools) m.Invoke(on[Key(m)], null);
		});
		// The checks run only after all tools have run, so each one sees the final state.
		foreach (Action a in check.Values) a();
		Assert.Contains("TOTALSCORE:150", log);
		Assert.Equal(0, Host.ExceptionCount);
	}

	[Fact]
	public void CollectableValueDropDownListsTheLetterNamesOfTheInspectedLettersSet()
	{
		var letter = Host.Prefab("Letter", g => g.Add<PlayerLetterCollectable>().collectableType = CF_CollectableTypes.CF_LettersCollectables_Paris);
		var dropDown = typeof(PlayerCollectable).GetField("collectableValue").GetCustomAttribute<DropDownStringAttribute>();
		dropDown.InitializeAttribute(letter.GetComponent<PlayerLetterCollectable>());
		// The drop-down's values are exactly the names of the Paris letters enum, in enum order.
		Assert.Equal(Enum.GetNames(typeof(CF_LettersCollectables_Paris)), dropDown.values);
	}

	// The pass-through assistant, noting what reaches it, and at the start the active scene and whether the old one is up.
	class RecordingAssistant : SceneLoaderAssistant
	{
		public readonly List<string> calls = new List<string>();

		public override void LoadingSceneStarted(Action callback)
		{
			// Records the active scene and whether First is still loaded at the moment loading
			// starts; the expected entry shows Loading active while First is up.
			calls.Add("started in " + SceneManager.GetActiveScene().name + (SceneManager.GetSceneByName("First").isLoaded ? ", First loaded" : ""));
			base.LoadingSceneStarted(callback);
		}

		public override void LoadingUpdate(float progress)
		{
			// Consecutive progress reports collapse into one "update" entry, so the expected list
			// doesn't depend on how many frames loading takes.
			if (calls.LastOrDefault() != "update") calls.Add("update");
			base.LoadingUpdate(progress);
		}

		public override void LoadingSceneEnded(Action callback)
		{
			calls.Add("ended");
			base.LoadingSceneEnded(callback);
		}
	}

	[Fact]
	public void AdditiveLoaderShowsItsLoadingSceneUntilTheTargetAndItsAdditiveSceneAreLoaded()
	{
		foreach (string scene in new[] { "First", "Target", "Extra" })
		{
			string name = scene;
			Host.RegisterScene(name, () => Go(name + "Object"));
		}
		RecordingAssistant assistant = null;
		// assistant is set only when the Loading scene is built.
		Host.RegisterScene("Loading", () => assistant = Go("Assistant").Add<RecordingAssistant>());
		Host.Start("First");
		Garralia.SceneLoader.LoadScene("");
		Host.Step();
		Assert.False(SceneManager.GetSceneByName("Loading").isLoaded);
		string log = Log(() =>
		{
			Garralia.SceneLoader.LoadScene("Target", new[] { "Extra" });
			// The wait ends once Target is in and Loading has been unloaded; the extra step after
			// it lets that frame finish.
			Assert.True(Host.RunUntil(() => SceneManager.GetSceneByName("Target").isLoaded && !SceneManager.GetSceneByName("Loading").isLoaded, 10));
			Host.Step();
		});
		Assert.Contains("LOADING IS NOW AT", log);
		// One start, at least one progress report and one end, in that order.
		Assert.Equal(new[] { "started in Loading, First loaded", "update", "ended" }, assistant.calls);
		Assert.True(SceneManager.GetSceneByName("Extra").isLoaded);
		Assert.False(SceneManager.GetSceneByName("First").isLoaded);
		// Target and Extra objects remain, while First and the assistant with its Loading scene
		// are gone.
		Assert.Equal(new[] { true, true, false, false }, new[] { "TargetObject", "ExtraObject", "FirstObject", "Assistant" }.Select(n => GameObject.Find(n) != null));
		Assert.Null(Garralia.SceneLoader.loaderToNotify);
		Assert.Equal(0, Host.ExceptionCount);
		// The loader makes the target the active scene, not the additive one.
		Assert.Equal("Target", SceneManager.GetActiveScene().name);
	}
}
