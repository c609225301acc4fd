/*
 * Creates the shared data assets and prefabs the scenes use, and builds the player rig.
 * RegisterPrefabs fills one PlayerSettings per character plus the salto and cannon settings, then
 * registers the rig, stats row and yell prefabs. The rig builder reads characterSettings and
 * saltoSettings, so those are assigned first. PlayerRig hangs visuals, follow camera and
 * prediction line beside a body that Body equips; PlayerCopy reuses Body on one inactive object,
 * without tricks or animations controllers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using StandIn;
using static Build;

/// <summary>Prefabs the code instantiates or loads, and the data assets scenes reference.</summary>
public static partial class Scenes
{
	// Layers the scripts' masks and checks use.
	public const int Ground = 0, IgnoreRaycast = 2, PlayerLayer = 8, Wall = 9, Pad = 10;
	/// <summary>
	/// &lt;&lt; binds tighter than |, so this is 1 | 512 = 513: ground (layer 0) and wall (layer
	/// 9), leaving out the player, pad and ignore-raycast layers.
	/// </summary>
	public const int FlightMask = 1 << Ground | 1 << Wall;

	static GameObject playerRigPrefab, statsRowPrefab;
	static PlayerSettings[] characterSettings;
	static PlayerTrickSettings saltoSettings;
	static CannonSettings cannonSettings;

	static void RegisterPrefabs()
	{
		// Settings are indexed by position in the character enum, so index i is cast back to
		// CF_Characters for the name, and the rig's models follow the same order.
		int count = Enum.GetValues(typeof(CF_Characters)).Length;
		characterSettings = new PlayerSettings[count];
		for (int i = 0; i < count; i++)
		{
			var s = characterSettings[i] = Asset<PlayerSettings>();
			s.name = ((CF_Characters)i) + "Settings";
			// Each character flies a little differently; stats are what the menu shows.
			s.speedCapFactor = 1f + 0.05f * i;
			s.horizontalInputSpeedFactor = s.verticalInputSpeedFactor = 1f + 0.04f * i;
			s.speedStats = 0.4f + 0.1f * (i % 4);
			s.bounceStats = 0.8f - 0.1f * (i % 3);
			s.agilityStats = 0.5f + 0.08f * i;
		}
		saltoSettings = Asset<PlayerTrickSettings>();
		saltoSettings.preTrickSpeedFactor = 1.2f;
		saltoSettings.preTrickSpeedUpdateTime = 0.3f;
		saltoSettings.successfulScore = 250;
		cannonSettings = Asset<CannonSettings>();

		// Placed after the settings above because PlayerRig and Body read characterSettings and
		// saltoSettings.
		playerRigPrefab = Host.Prefab("PlayerRig", root => PlayerRig(root));
		statsRowPrefab = Host.Prefab("CharacterStatsRow", root =>
		{
			root.AddComponent<RectTransform>();
			var row = root.Add<CharacterStats>();
			row.nameText = Text("Name", root.transform);
			row.statRanksContainer = Ui("Ranks", root.transform).transform;
			Tgls("Rank", 4, row.statRanksContainer);
		});
		// The yell prefab is also registered as a resource by name, while the other two are kept
		// in fields.
		Host.RegisterResource("YellObject", Host.Prefab("YellObject", root =>
		{
			root.AddComponent<RectTransform>();
			var y = root.Add<YellObject>();
			y.cg = root.Add<CanvasGroup>();
			y.text = Text("Text", root.transform);
			y.colorNeg = new Color32(255, 80, 80, 255);
			y.colorPosLow = y.colorPosMid = y.colorPosHi = new Color32(255, 220, 0, 255);
		}));
	}

	/// <summary>
	/// The player rig: Player on the root; the body it moves (tagged Player, Rigidbody, collider, the
	/// controllers); the visuals following the body (tilt, salto pivot, one model per character with
	/// its limbs and boost trails); the follow camera with its effects; the prediction line and its copy.
	/// </summary>
	public static Player PlayerRig(GameObject root)
	{
		var player = root.Add<Player>();
		var body = Go("Body", root.transform);
		Body(player, body, false);

		var follow = Go("Visuals", root.transform).Add<PlayerTransformVisualsController>();
		follow.updateType = PlayerTransformVisualsController.UpdateTypes.LateUpdate;
		var tilt = Add<PlayerTiltVisualsController>("Tilt", follow.transform);
		var models = Go("Salto", tilt.transform);
		// One model per character settings entry, so RegisterPrefabs must have run before any rig
		// is built.
		var modelList = new PlayerCharacter[characterSettings.Length];
		for (int i = 0; i < modelList.Length; i++)
		{
			var m = modelList[i] = Add<PlayerCharacter>("Model_" + (CF_Characters)i, models.transform);
			m.Add<Animator>();
			m.Add<MeshRenderer>().sharedMaterial = Mat();
			m.Hip = Go("Hip", m.transform).transform;
			m.LeftHand = Go("LeftHand", m.transform).At(-0.5f, 0.5f, 0).transform;
			m.RightHand = Go("RightHand", m.transform).At(0.5f, 0.5f, 0).transform;
			m.LeftFoot = Go("LeftFoot", m.transform).At(-0.2f, -0.8f, 0).transform;
			m.RightFoot = Go("RightFoot", m.transform).At(0.2f, -0.8f, 0).transform;
			m.pivotOffset = new Vector3(0, 0, 0.5f);
		}
		body.Add<PlayerTricksVisualsController>().playerTransform = models.transform;
		var trails = body.Add<PlayerBoostVisualsController>();
		trails.leftHandTrail = Add<TrailRenderer>("LeftHandTrail", body.transform);
		trails.rightHandTrail = Add<TrailRenderer>("RightHandTrail", body.transform);
		trails.leftFootTrail = Add<TrailRenderer>("LeftFootTrail", body.transform);
		trails.rightFootTrail = Add<TrailRenderer>("RightFootTrail", body.transform);

		var cameras = Add<SimpleCameraFollow>("CameraFollow", root.transform);
		var camera = Cam("PlayerCamera", cameras.transform, true);
		var effects = body.Add<PlayerVisualController>();
		effects.depthOfField = camera.Add<UnityStandardAssets.ImageEffects.DepthOfField>();
		effects.fishEye = camera.Add<UnityStandardAssets.ImageEffects.Fisheye>();

		var line = Add<PlayerPredictionLineController>("PredictionLine", root.transform);
		line.playerID = 0;
		line.lineCastMask = FlightMask;
		line.targetVisual = Go("Target", line.transform).transform;
		line.targetProjector = line.targetVisual.gameObject.Add<Projector>();
		line.targetProjector.material = Mat();
		line.playerCopy = PlayerCopy(line.transform);

		player.Set("characterSettings", characterSettings, "characterModels", modelList, "inGameCameras", Arr(cameras.gameObject));
		return player;
	}

	/// <summary>The hidden player copy a prediction line steps forward (Player and controllers on one object); it never runs on its own.</summary>
	public static Player PlayerCopy(Component parent)
	{
		var root = Go("PlayerCopy", parent);
		// Deactivated before any component is added, so in Unity the Player and its controllers
		// get no Awake or Start until the object is activated.
		root.SetActive(false);
		var copy = root.Add<Player>();
		copy.autoInitialize = false;
		// The root doubles as the body here, so Player and controllers share one object.
		Body(copy, root, true);
		copy.Set("characterSettings", characterSettings);
		return copy;
	}

	// The moving body: its controllers with their inspector values, Rigidbody and tagged collider.
	static void Body(Player player, GameObject body, bool copy)
	{
		body.tag = "Player";
		body.layer = PlayerLayer;
		body.Add<Rigidbody>();
		// The collider box is 1 by 1.6 by 1 on the player layer, which FlightMask leaves out.
		body.Box(new Vector3(1, 1.6f, 1), false, PlayerLayer);

		var move = body.Add<PlayerTransformController>();
		move.speedCap = 20;
		move.accumulatedSpeedCap = 30;
		move.normalGravity = 4;
		move.gravityUpdateSpeed = 4;
		move.horizontalInputSpeed = 60;
		move.verticalInputSpeed = 60;
		move.maxRotationUpAngle = -60;
		move.maxRotationDownAngle = 80;
		move.rotatedUpwardsSpeedDelta = -6;
		move.rotatedNeutralSpeedDelta = 1;
		move.rotatedDownwardsSpeedDelta = 8;
		move.speedCapSucceededDelta = -4;
		move.altitudeRaycastLength = 300;
		move.resetToNeutralRotationSpeed = 1;
		move.resetZAxisRotationSpeed = 2;

		var hit = body.Add<PlayerCollisionController>();
		// Ground mask is 1 (layer 0) and wall mask is 512 (layer 9), the two halves of FlightMask.
		hit.groundLayerMask = 1 << Ground;
		hit.wallBounceLayerMask = 1 << Wall;
		hit.wallBounceSpeedMultiplierMaximum = 0.5f;

		var input = body.Add<PlayerInputController>();
		var boost = body.Add<PlayerBoostController>();
		player.Set("inputController", input, "transformController", move, "collisionController", hit, "boostController", boost);
		// A copy stops here, so it gets no tricks or animations controller and never reads the
		// salto settings.
		if (copy) return;
		var tricks = body.Add<PlayerTricksController>();
		tricks.SaltoSettings = saltoSettings;
		player.Set("tricksController", tricks, "animationsController", body.Add<PlayerAnimationsController>());
	}
}
