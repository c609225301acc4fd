/*
 * Cannon holds a player in its barrel, lets them aim and then launches them. Awake hands the
 * cannon to every ICannonController in its children, including inactive ones. Start runs
 * CannonAwake on all of them before CannonStart on any. SetupCannonForFiringPlayer freezes the
 * player, seats them in the barrel and enables aiming, either at once or after the level overview
 * and a camera move. FireCannon stops aiming, sets the player's speed and plays the CannonFire
 * sequence. ProcessCannonFired puts the player back in their old place in the hierarchy and raises
 * CannonFired.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Cannon : MonoBehaviour
{

    public delegate void CannonDelegate(Cannon cannon);

    public const string Tag = "PlayerCannon";

    /// <summary>
    /// Raised from ProcessCannonFired after the player is released; the prediction line listens to
    /// it so it can hide itself.
    /// </summary>
    public event CannonDelegate CannonFired;

    public int playerID;

    // Setup the cannon to fire automatically when Awake gets called and a Player object is found
    // Can be disabled if the Cannon should be fired manually (e.g. via SetupCannonForFiringPlayer())
    public bool autoSetupForFiring = false;

    [SerializeField, Space(8)]
    private CannonInputController inputController;
    public CannonInputController Input { get { return inputController; } }

    [SerializeField]
    private CannonTransformController transformController;
    public CannonTransformController Transform { get { return transformController; } }

    [SerializeField]
    private CannonCollisionController collisionController;
    public CannonCollisionController Collision { get { return collisionController; } }

    [SerializeField]
    private CannonAnimationController animationController;
    public CannonAnimationController Animation { get { return animationController; } }

    public CannonSettings Settings;

    public Transform cachedTransform { get; private set; }
    public Player currentPlayer { get; private set; }

    protected ICannonController[] controllers;

    /// <summary>
    /// Saved in SetupCannonForFiringPlayer so ProcessCannonFired can put the player back under the
    /// same parent at the same sibling position.
    /// </summary>
    private Transform playerTransformParent;
    private int playerTransformSiblingIndex;

    [Header("Cannon Camera start animation")]
    public GameObject cannonCamera;

    public float cameraLerpTime = 1.0f;
    public Transform startPosition;
    /// <summary>
    /// Its enabled flag is set only in EnableCannonInput, when aiming begins.
    /// </summary>
    public CannonCameraController ccc;

    protected virtual void Awake()
    {

        // When running in the editor with no MainScene set, it is given a fixed value and the
        // InGameSetup scene is added on top of this one.
        if (Application.isEditor && string.IsNullOrEmpty(SceneLoader.MainScene))
        {
            SceneLoader.MainScene = "0";
            SceneManager.LoadScene("InGameSetup", LoadSceneMode.Additive);
        }

        // Transform is the CannonTransformController property, so this caches that controller's
        // GameObject transform, which is the one turned for yaw.
        cachedTransform = Transform.transform;

        controllers = GetComponentsInChildren<ICannonController>(true);
        foreach (ICannonController controller in controllers)
        {
            controller.Cannon = this;
        }

        // Aiming stays off until EnableCannonInput turns it on.
        Input.enabled = false;
        Transform.enabled = false;
    }

    protected virtual void OnDestroy()
    {
        // Stops a still-running CannonFire sequence when the cannon is destroyed.
        if (Sequences.IsSequenceActive(CF_Sequences.CannonFire.ToString()))
        {
            Sequences.StopSequence(CF_Sequences.CannonFire.ToString());
        }
    }

    protected virtual void Start()
    {
        if (autoSetupForFiring)
        {
            // Runs before any controller's CannonAwake, so the player is already seated when the
            // controllers initialize.
            SetupCannonForFiringPlayer();
        }

        foreach (ICannonController controller in controllers)
        {
            controller.CannonAwake();
        }

        foreach (ICannonController controller in controllers)
        {
            controller.CannonStart();
        }
    }

    public void SetupCannonForFiringPlayer()
    {

        currentPlayer = Player.Retrieve(playerID);

        // Player control and collisions are switched off, and so are the cannon's own colliders,
        // while the player sits in the barrel.
        currentPlayer.Input.enabled = false;
        currentPlayer.Transform.enabled = false;
        currentPlayer.Collision.DisableCollision(true);
        Collision.DisableColliders();

        playerTransformParent = currentPlayer.cachedTransform.parent;
        playerTransformSiblingIndex = currentPlayer.cachedTransform.GetSiblingIndex();

        // Snaps the player onto playerPosition with zero local offset and rotation, so they follow
        // the barrel as it turns.
        currentPlayer.cachedTransform.SetParent(Transform.playerPosition);
        currentPlayer.cachedTransform.localPosition = Vector3.zero;
        currentPlayer.cachedTransform.localEulerAngles = Vector3.zero;

        // If an overview manager exists, the cannon camera is hidden and aiming waits for
        // OverviewSequenceFinished; otherwise aiming is enabled at once.
        if (LevelOverviewManager.instance != null)
        {
            cannonCamera.GetComponentInChildren<Camera>().enabled = false;
            LevelOverviewManager.instance.OverviewSequenceFinished += StartCannonInput;
        }
        else
        {
            EnableCannonInput();
        }
    }

    protected void StartCannonInput()
    {
        cannonCamera.GetComponentInChildren<Camera>().enabled = true;
        StartCoroutine(StartCannonAnimation());
    }

    protected IEnumerator StartCannonAnimation()
    {
        // The camera's authored pose is the target; the camera is first snapped to startPosition
        // (a factor of 0 gives the start value) and then moves back.
        Vector3 startPos = startPosition.position;
        Quaternion startRot = startPosition.rotation;
        Vector3 targetPos = cannonCamera.transform.position;
        Quaternion targetRot = cannonCamera.transform.rotation;

        cannonCamera.transform.position = Vector3.Lerp(startPos, targetPos, 0);
        cannonCamera.transform.rotation = Quaternion.Slerp(startRot, targetRot, 0);

        yield return new WaitForSeconds(0.25f);

        // The move uses realtimeSinceStartup, so timeScale does not affect its speed.
        float startTime = Time.realtimeSinceStartup;

        while (true)
        {
            float p = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / cameraLerpTime);
            // Sine easing makes the move start fast and slow down at the end; halfway through the
            // time, p is sin(π/4) ≈ 0.71.
            p = Mathf.Sin((p * Mathf.PI) * 0.5f);
            cannonCamera.transform.position = Vector3.Lerp(startPos, targetPos, p);
            cannonCamera.transform.rotation = Quaternion.Slerp(startRot, targetRot, p);
            if (p >= 1.0f)
            {
                break;
            }
            yield return null;
        }

        yield return null;

        EnableCannonInput();
    }

    protected void EnableCannonInput()
    {
        // Unsubscribing stops a later OverviewSequenceFinished from restarting the camera move.
        if (LevelOverviewManager.instance)
        {
            LevelOverviewManager.instance.OverviewSequenceFinished -= StartCannonInput;
        }

        // If the results panel is already up, aiming stays disabled.
        if (IPanel.Find<ResultsPanel>().IsActivated) 
            return;

        Input.enabled = true;
        Transform.enabled = true;
        ccc.enabled = true;

        GameLevelManager.Instance.cannonFireButton.SetActive(true);

        if (InputCanvas.instance)
        {
            InputCanvas.instance.gameObject.SetActive(true);
        }
    }

    public void FireCannon(float strength01)
    {
        // Aiming and the fire button are turned off first; the speed is then set from strength01,
        // and only after that is ProcessCannonFired handed to the CannonFire sequence.
        Input.enabled = false;
        Transform.enabled = false;
        GameLevelManager.Instance.cannonFireButton.SetActive(false);

        Transform.UpdatePlayerSpeed(strength01);

        Sequences.PlaySequence(CF_Sequences.CannonFire.ToString(), this, ProcessCannonFired);
    }

    protected virtual void ProcessCannonFired()
    {
        Collision.EnableColliders();
        currentPlayer.Input.enabled = true;
        currentPlayer.Transform.enabled = true;
        // Passing true keeps the player's world position where the barrel left them; the saved
        // sibling index then restores their order.
        currentPlayer.cachedTransform.SetParent(playerTransformParent, true);
        currentPlayer.cachedTransform.SetSiblingIndex(playerTransformSiblingIndex);

        if (CannonFired != null)
        {
            CannonFired(this);
        }
    }
}
