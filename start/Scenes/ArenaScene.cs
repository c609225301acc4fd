using System;
using UnityEngine;
using static Build;

/// <summary>
/// One builder for every arena. The cannon faces +Z: straight ahead a shot passes the coins, the
/// tutorial mark (first arena), the boost ring, the flag (whose tour reveals the last letter), the
/// arena's letters and the directional boost; a slow-down zone above the target stops it there.
/// Turned aside, the cannon aims at bounce pads and a wall.
/// </summary>
public static partial class Scenes
{
	// Height of an unsteered shot at distance d along +Z (measured on this layout): a climb, then a slow sink.
	static float PathY(float d) { return 8.8f - 6.5f * (float)Math.Exp(-d / 15f) - Mathf.Max(0, d - 60) * 0.0135f; }

	static Vector3 OnPath(float d) { return new Vector3(0, PathY(d), d); }

	static void Arena(CF_GameArenas arena)
	{
		Go("Ground").At(0, -1, 0).Box(new Vector3(4000, 2, 4000), false, Ground);
		Cannon();
		Overview();

		// Coins: gold, silver, bronze in turn, close enough for a chain yell.
		for (int i = 0; i < 8; i++)
		{
			var coin = Pickup("Coin" + (i + 1), OnPath(20 + 8 * i), 100);
			var visuals = coin.gameObject.Add<PlayerCoinPickupVisuals>();
			visuals.type = (PlayerCoinPickupVisuals.CoinType)(i % 3);
			visuals.SphereColliderSize = Arr(2.5f, 2.5f, 2.5f);
			visuals.ValueForType = Arr(100, 50, 25);
			visuals.coinTypeVisuals = Arr(Go("Gold", coin.transform), Go("Silver", coin.transform), Go("Bronze", coin.transform));
			visuals.pickUpVisual = Go("Visual", coin.transform).transform;
		}

		if (arena == CF_GameArenas.SpanishArena)
			Pickup<TutorialQuestionMark>("TutorialQuestionMark", OnPath(30), 0).tutorialStep = TutorialManager.Step.II_Flight;

		var ring = Trigger<PlayerBoostTrigger>("BoostRing", OnPath(90), new Vector3(8, 8, 2));
		ring.duration = 1.5f;
		ring.speedMultiplierFactor = 1.5f;
		ring.disableOnTriggered = true;

		// Letters of the arena's set; the flag's tour reveals the last one.
		string[] letters = Letters(arena);
		PlayerLetterCollectable last = null;
		for (int i = 0; i < letters.Length; i++)
		{
			float d = i < letters.Length - 1 ? 115 + 12 * i : 185;
			var letter = last = Pickup<PlayerLetterCollectable>("Letter" + letters[i], OnPath(d), 200);
			letter.collectableType = (CF_CollectableTypes)Enum.Parse(typeof(CF_CollectableTypes), "CF_LettersCollectables_" + arena);
			letter.collectableValue = i;
			var visuals = letter.gameObject.Add<PlayerLetterCollectableVisuals>();
			var shape = Go(letters[i], letter.transform);
			visuals.letterVisuals.visuals = Arr(shape);
			visuals.letterVisuals.selectedVisual = shape;
			visuals.letterVisuals.SelectedArena = arena;
			visuals.pickUpVisual = shape.transform;
		}

		var flag = Pickup("Flag", OnPath(100), 500);
		flag.gameObject.Add<PlayerFlagPickupVisuals>().pickUpVisual = Go("FlagVisual", flag.transform).transform;
		for (int i = 0; i < 2; i++)
		{
			var view = Go("FlagView" + (i + 1)).Add<FlagOverviewObject>();
			view.cameraTransform = Cam("Camera", view.transform).gameObject.At(10 * i - 5, 20, 150).transform;
			view.cameraShowTime = 2f;
			view.tweenDelay = 0.5f;
			view.targetObject = i == 0 && last != null ? last.transform : Go("FlagReward", view.transform).At(0, 5, 230).transform;
		}

		var turn = Trigger<PlayerDirectionalBoostTrigger>("DirectionalBoost", OnPath(198), new Vector3(8, 8, 2));
		turn.transform.rotation = Quaternion.Euler(-8, 0, 0);
		turn.duration = 1f;
		turn.speedMultiplierFactor = 1.2f;

		LandingTarget(new Vector3(0, 0, 230));

		// Bounce pads off the course (the cannon turned 20 degrees right: reflect, 40 right: fixed
		// direction, 20 left: sphere) and a wall (30 to 60 left).
		foreach (PlayerBouncePad.DirectionType pad in Enum.GetValues(typeof(PlayerBouncePad.DirectionType)))
		{
			Vector3 dir = Quaternion.Euler(0, Arr(20, 40, -20)[(int)pad], 0) * Vector3.forward;
			var go = Go(pad.ToString().Replace("Direction", "") + "BouncePad");
			go.transform.position = dir * 60 + Vector3.up * PathY(60);
			go.transform.rotation = Quaternion.LookRotation(pad == PlayerBouncePad.DirectionType.FixedDirection ? dir + Vector3.up : -dir);
			go.Add<Rigidbody>();
			go.layer = Pad;
			if (pad == PlayerBouncePad.DirectionType.SphereDirection) go.Sphere(6, false);
			else go.Box(new Vector3(12, 12, 1), false, Pad);
			go.Add<PlayerBouncePad>().bounceDirection = pad;
			var looks = go.Add<PlayerBouncePadVisuals>();
			looks.reflectDirectionVisuals = Go("Reflect", go.transform);
			looks.fixedDirectionVisuals = Go("Fixed", go.transform);
			looks.sphereDirectionVisuals = Go("Sphere", go.transform);
		}
		// Axis-aligned, as the stand-in collides boxes: its face (z 60) is square to the cannon's line,
		// so a shot turned left meets it at the angle it was turned.
		Go("Wall").At(-70, 20, 62).Box(new Vector3(80, 60, 4), false, Wall);

		Go("LevelAudio").Add<LevelAudioStart>().levelMusic = (Clips.Background)Enum.Parse(typeof(Clips.Background),
			arena == CF_GameArenas.Infinite ? "SwissAlps" : arena.ToString());
	}

	// The cannon rig: base (turns), barrel pivot (pitches) with the player's place, its camera, fire
	// particles template and prediction line with its own player copy.
	static void Cannon()
	{
		var cannon = Go("Cannon").Add<Cannon>();
		cannon.playerID = 0;
		cannon.autoSetupForFiring = true;
		cannon.Settings = cannonSettings;

		var turret = Go("Base", cannon.transform).At(0, 2, 0);
		var move = turret.Add<CannonTransformController>();
		move.cannonBarrelPivot = Go("BarrelPivot", turret.transform).transform;
		move.cannonBarrelPivot.localEulerAngles = new Vector3(-25, 0, 0);
		move.playerPosition = Go("PlayerPosition", move.cannonBarrelPivot).At(0, 0, 1).transform;
		move.horizontalInputSpeed = 40;
		move.verticalInputSpeed = 30;
		move.rotateLeftMaxAngle = move.rotateRightMaxAngle = 60;
		move.rotateUpMaxAngle = 45;
		move.rotateDownMaxAngle = 10;
		var input = turret.Add<CannonInputController>();
		var colliders = turret.Add<CannonCollisionController>();
		var anim = turret.Add<CannonAnimationController>();
		turret.Add<Animator>();
		anim.cannonFireParticlesPosition = Go("Muzzle", move.cannonBarrelPivot).At(0, 0, 2).transform;
		anim.cannonFireParticles = Go("FireParticles", cannon.transform);
		anim.cannonFireParticles.Add<ParticleSystem>().duration = 1f;
		cannon.Set("inputController", input, "transformController", move, "collisionController", colliders, "animationController", anim);

		var cam = Cam("CannonCamera", cannon.transform, true);
		cam.gameObject.At(0, 5, -9);
		cannon.cannonCamera = cam.gameObject;
		cannon.ccc = cam.gameObject.Add<CannonCameraController>();
		cannon.ccc.cannonRotation = move.cannonBarrelPivot;
		cannon.ccc.enabled = false;
		cannon.startPosition = Go("CannonCameraStart", cannon.transform).At(0, 30, -40).transform;

		var fire = turret.Add<CannonFireSequenceController>();
		fire.cannonCamera = cam;
		fire.playerPosition = move.playerPosition;
		fire.playerCamPosition = Go("PlayerCameraPosition", move.cannonBarrelPivot).At(0, 2, -6).transform;

		var line = Add<CannonPredictionLineController>("PredictionLine", move.playerPosition);
		line.playerID = 0;
		line.lineCastMask = FlightMask;
		line.predictionTime = 3f;
		line.predictionInterval = 0.05f;
		line.visuals = Go("Line", cannon.transform).Add<FlatLineRenderer>();
		line.visuals.gameObject.Add<MeshFilter>();
		line.visuals.gameObject.Add<MeshRenderer>().sharedMaterial = Mat();
		line.visuals.startWidth = line.visuals.endWidth = 0.5f;
		line.playerCopy = PlayerCopy(line.transform);
		cannon.ccc.line = line;
	}

	// The level overview: a camera tour over a few stops, ended early by any input.
	static void Overview()
	{
		var overview = Go("LevelOverview").Add<LevelOverviewManager>();
		overview.time = 2f;
		overview.loop = false;
		overview.swayCamera = Cam("OverviewCamera", overview.transform).gameObject.Add<SwayCamera>();
		overview.positions = Arr(Go("Stop1", overview.transform).At(0, 40, 240).transform,
			Go("Stop2", overview.transform).At(40, 30, 120).transform, Go("Stop3", overview.transform).At(0, 15, -20).transform);
		overview.gameObject.Add<LevelOverviewWaitForInput>().levelOverviewManager = overview;
	}

	// The landing target: a solid ground pad scored by rings; above it a slow-down zone and the zone
	// that brakes a slow player, so a shot that gets there drops onto the target.
	static void LandingTarget(Vector3 at)
	{
		var target = Go("LandingTarget").Add<PlayerLandingTarget>();
		target.transform.position = at;
		target.gameObject.Box(new Vector3(40, 1, 40), false, Ground);
		target.targetRadius = 24;
		for (int i = 0; i < target.ringScores.Length; i++) Go("Ring" + (i + 1), target.transform);
		target.visualsOnLanded = Go("LandedVisuals", target.transform);
		target.visualsScript = target.gameObject.Add<PlayerLandingTargetVisuals>();
		target.visualsScript.explosions = Arr(Go("Explosion1", target.transform), Go("Explosion2", target.transform));
		var slow = Trigger<PlayerConstantSlowDownTrigger>("SlowDownZone", at + new Vector3(0, 25, -5), new Vector3(40, 50, 30));
		slow.slowDownSpeed = 25;
		Trigger<PlayerLandingTargetTrigger>("LandingZone", at + new Vector3(0, 25, 0), new Vector3(40, 50, 40));
	}

	static T Trigger<T>(string name, Vector3 at, Vector3 size) where T : Component
	{
		var go = Go(name);
		go.transform.position = at;
		go.Box(size, true, IgnoreRaycast);
		return go.Add<T>();
	}

	static PlayerPickup Pickup(string name, Vector3 at, int score) { return Pickup<PlayerPickup>(name, at, score); }

	static T Pickup<T>(string name, Vector3 at, int score) where T : PlayerPickup
	{
		var go = Go(name);
		go.transform.position = at;
		go.layer = IgnoreRaycast;
		go.Sphere(2.5f);
		var p = go.Add<T>();
		p.score = score;
		return p;
	}
}
