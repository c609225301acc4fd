using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player rig: applies the chosen character's settings and model, hands control to its child
/// controllers and tells listeners when it is fired from the cannon and when it has landed.
/// </summary>
public class Player : MonoBehaviour
{
	public delegate void PlayerDelegate(Player player);

	public event PlayerDelegate FiredFromCannon;
	public event PlayerDelegate Landed;

	// The players that initialize themselves, kept from Awake so Retrieve also finds one whose root
	// has been switched off.
	private static List<Player> players = new List<Player>();

	public int id;

	// On: initializes itself with the profile's character. Menu previews and prediction copies
	// turn it off and call Initialize themselves, so Retrieve never returns them.
	public bool autoInitialize = true;
	public CF_Characters characterType;

	[SerializeField, Space(8)]
	private PlayerInputController inputController;
	public PlayerInputController Input { get { return inputController; } }

	[SerializeField]
	private PlayerTransformController transformController;
	public PlayerTransformController Transform { get { return transformController; } }

	[SerializeField]
	private PlayerCollisionController collisionController;
	public PlayerCollisionController Collision { get { return collisionController; } }

	[SerializeField]
	private PlayerTricksController tricksController;
	public PlayerTricksController Tricks { get { return tricksController; } }

	[SerializeField]
	private PlayerAnimationsController animationsController;
	public PlayerAnimationsController Animations { get { return animationsController; } }

	[SerializeField]
	private PlayerBoostController boostController;
	public PlayerBoostController Boost { get { return boostController; } }

	// One entry per CF_Characters value, in the enum's order.
	[Header("Characters")]
	public PlayerSettings[] characterSettings = new PlayerSettings[0];
	public PlayerCharacter[] characterModels = new PlayerCharacter[0];

	public GameObject[] inGameCameras = new GameObject[0];

	public PlayerSettings Settings { get; set; }
	public PlayerCharacter Character { get; private set; }

	public Transform cachedTransform { get; private set; }
	public Rigidbody cachedRigidbody { get; private set; }

	public bool Initialized { get; private set; }
	public bool IsLanding { get; private set; }
	public bool IsLanded { get; private set; }

	private Coroutine blockCoroutine;
	private bool flying;

	public static Player Retrieve(int id)
	{
		foreach (Player player in players)
		{
			if (player.id == id && player.autoInitialize)
			{
				// Callers may ask before the player's own Start has run.
				player.Start();
				return player;
			}
		}
		return null;
	}

	protected virtual void Awake()
	{
		players.Add(this);
	}

	protected virtual void OnDestroy()
	{
		players.Remove(this);
	}

	// Not in Awake: CharacterInGUI turns autoInitialize off right after Instantiate.
	protected virtual void Start()
	{
		if (autoInitialize && !Initialized)
		{
			characterType = UserProfile.Current.Character;
			Initialize();
		}
	}

	public void Initialize()
	{
		int character = (int)characterType;
		if (character < characterSettings.Length)
		{
			Settings = characterSettings[character];
		}

		// Only the chosen model stays active, so the animations controller finds its Animator.
		for (int i = 0; i < characterModels.Length; i++)
		{
			characterModels[i].gameObject.SetActive(i == character);
		}
		if (character < characterModels.Length)
		{
			Character = characterModels[character];
		}

		cachedTransform = Transform.transform;
		cachedRigidbody = cachedTransform.GetComponent<Rigidbody>();

		// Includes inactive children; controllers under a nested Player (a prediction copy) are
		// left to that one.
		List<IPlayerController> controllers = new List<IPlayerController>();
		foreach (IPlayerController controller in GetComponentsInChildren<IPlayerController>(true))
		{
			Transform owner = ((Component)controller).transform;
			while (owner.GetComponent<Player>() == null)
			{
				owner = owner.parent;
			}
			if (owner == transform)
			{
				controllers.Add(controller);
			}
		}

		foreach (IPlayerController controller in controllers)
		{
			controller.Player = this;
		}

		foreach (IPlayerController controller in controllers)
		{
			controller.PlayerAwake();
		}

		foreach (IPlayerController controller in controllers)
		{
			controller.PlayerStart();
		}

		Initialized = true;
	}

	// The wind follows the speed from the shot to the landing.
	protected virtual void Update()
	{
		if (flying)
		{
			AudioManager.ChangeWindSFX(Transform.CurrentSpeedPercentage);
		}
	}

	public void HandleFiredFromCannon()
	{
		flying = true;
		AudioManager.PlayWind(Clips.SFX.FlyingWind, 0f);
		if (FiredFromCannon != null)
		{
			FiredFromCannon(this);
		}
	}

	/// <summary>
	/// Called with control already off; the landing pose follows the landing start a frame later,
	/// then Landed is raised.
	/// </summary>
	public void HandleLanding(PlayerLandings landing)
	{
		flying = false;
		AudioManager.PauseWind();
		StartCoroutine(RunLanding(landing));
	}

	protected IEnumerator RunLanding(PlayerLandings landing)
	{
		IsLanding = true;
		Animations.PlayLandingStartAnimation(landing);

		yield return null;

		Animations.PlayLandingAnimation(landing);
		IsLanding = false;
		IsLanded = true;

		if (Landed != null)
		{
			Landed(this);
		}
	}

	/// <summary>
	/// Input off and speed locked for the given time; a new call restarts the time.
	/// </summary>
	public void BlockControlsAndSpeed(float seconds)
	{
		if (blockCoroutine != null)
		{
			StopCoroutine(blockCoroutine);
		}
		blockCoroutine = StartCoroutine(RunBlockControlsAndSpeed(seconds));
	}

	protected IEnumerator RunBlockControlsAndSpeed(float seconds)
	{
		Input.enabled = false;
		Transform.SpeedLocked = true;

		yield return new WaitForSeconds(seconds);

		blockCoroutine = null;

		// A landing meanwhile keeps control off.
		if (IsLanding || IsLanded)
		{
			yield break;
		}

		Input.enabled = true;
		// Contacts keep the speed locked until they end, as the collision controller does.
		Transform.SpeedLocked = Collision.IsColliding;
	}
}
