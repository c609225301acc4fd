/*
 * Reacts to the physics contacts of the player's rigidbody and turns each one into a landing, a
 * crash or a wall bounce. A contact entry stops an active boost, records the touched object, locks
 * the player's speed, raises CollisionEnter and then classifies the hit in HandleCollision. While
 * any contact lasts longer than dragTimeThreshold, Update bleeds speed each frame and classifies
 * the stored collision again. Landings and crashes switch off input, movement, tricks and these
 * colliders before handing the landing kind to Player.HandleLanding. Player must be assigned
 * before the first collision message arrives.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerCollisionController : MonoBehaviour, IPlayerController
{
    [Header("Landing")]
    public LayerMask groundLayerMask;
    [Range(-1f, 1f)]
    [Tooltip("Whether the player crash and stop on the floor instead of sliding on the floor.\n1: Player stands up, 0: Player flat on belly, -1: Player upside down")]
    public float groundCrashLandingDotThreshold = -0.5f;

    [Range(0f, 2f)]
    [Tooltip("The amount of speed (percentage) the player can have at maxmimum to be able to successfully land on it's feet. If it's too high, they will crash anyway.")]
    public float landingSpeedPercentageOnImpactThreshold = 0.5f;
    [Range(0f, 1f)]
    [Tooltip("When the player hits a non ground object and it's speed percentage is less than the threshold, they will land instead of a wall bounce.")]
    public float nonGroundLandingSpeedPercentageThreshold = 0.2f;
    [Range(-1f, 1f)]
    [Tooltip("Ceiling: -1, Wall: 0, Roof: 1")]
    public float nonGroundLandingDotThreshold = 0.15f;

    [Header("Wallbounce")]
    public LayerMask wallBounceLayerMask;
    [Range(0f, 1f)]
    public float wallBounceImpactDirectionDotThreshold = 0.25f;
    [Range(0f, 1f)]
    public float wallBounceSpeedMultiplierMaximum;
    [Range(0f, 1f)]
    public float wallBounceSpeedMultiplierMinimum = 1f;
    public float wallBounceSpeedUpdateTime = 0.5f;

    [Header("Drag")]
    public float dragTimeThreshold = 0.2f; // The time (in seconds) before processing the drag
    [Range(0f, 1f)]
    [Tooltip("The speed decrease speed is a factor of the players speed cap")]
    public float dragSpeedDecreaseSpeedCapFactor = 0.25f;

    private Collision lastCollision;
    /// <summary>
    /// Set only when the first of several simultaneous contacts begins, so the drag delay measures
    /// continuous contact.
    /// </summary>
    private float collisionStartTime;

    /// <summary>
    /// Remove drops a single matching entry, so every Enter needs its Exit before IsColliding turns
    /// false.
    /// </summary>
    private System.Collections.Generic.List<GameObject> collidedGameObjects = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// Includes inactive children; Enable/DisableCollision toggle all of them.
    /// </summary>
    protected Collider[] colliders;

    /// <summary>
    /// Cleared by the first bounce and restored only when every contact has ended, so a single
    /// stretch of contact bounces once.
    /// </summary>
    private bool wallBounceAllowed = true;

    public Player Player { get; set; }

    // Landing

    public bool LandingEnabled { get; set; }

    // Wall Bounces

    public bool WallBouncesEnabled { get; set; }

    /// <summary>
    /// Extra factor multiplied into the bounce multiplier; Awake sets it to 1.
    /// </summary>
    public float WallBouncesSpeedMultiplierScale { get; set; }

    public delegate void CollisionDelegate(Collision collision);

    public event CollisionDelegate CollisionEnter;
    public event CollisionDelegate CollisionStay;
    public event CollisionDelegate CollisionExit;

    public event CollisionDelegate PreLanding;
    public event CollisionDelegate PostLanding;

    public event CollisionDelegate PreWallbounce;
    public event CollisionDelegate PostWallbounce;

    // Properties (extra)

    public bool IsColliding { get { return collidedGameObjects.Count > 0; } }

    // Methods

    protected virtual void Awake()
    {
        LandingEnabled = true;
        WallBouncesEnabled = true;
        WallBouncesSpeedMultiplierScale = 1;

        colliders = GetComponentsInChildren<Collider>(true);
    }

    public void PlayerAwake()
    {
    }

    public void PlayerStart()
    {
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Unity still sends collision messages to a disabled component, so this check makes
        // disabling (as DisableCollision does) stop the handling.
        if (enabled == false)
            return;

        // The timer starts only when no contact was active before this one.
        if (IsColliding == false)
        {
            collisionStartTime = Time.time;
        }

        if(Player.Boost.InBoost)
        {
            Player.Boost.StopBoost();
        }

        collidedGameObjects.Add(collision.gameObject);
        lastCollision = collision;

        // Unlocked in OnCollisionExit once no contacts remain.
        Player.Transform.SpeedLocked = true;

        if (CollisionEnter != null)
            CollisionEnter.Invoke(collision);

        HandleCollision(collision);
    }

    protected virtual void OnCollisionStay(Collision collision)
    {
        if (enabled == false)
            return;

        lastCollision = collision;

        if (CollisionStay != null)
            CollisionStay.Invoke(collision);
    }

    protected virtual void OnCollisionExit(Collision collision)
    {
        // No enabled check here, so the list still shrinks while disabled and IsColliding stays
        // accurate.
        collidedGameObjects.Remove(collision.gameObject);

        if (IsColliding == false)
        {
            wallBounceAllowed = true;
            Player.Transform.SpeedLocked = false;
        }
        lastCollision = collision;

        if (CollisionExit != null)
            CollisionExit.Invoke(collision);
    }

    protected virtual void Update()
    {
        if (IsColliding && (Time.time - collisionStartTime) > dragTimeThreshold)
        {
            // The reduction is capped by the current speed, e.g. SpeedCap 40, factor 0.25, speed
            // 3: min(10, 3) = 3, times deltaTime.
            float speedToReduce = Mathf.Min(Player.Transform.SpeedCap * dragSpeedDecreaseSpeedCapFactor, Player.Transform.CurrentSpeed);
            Player.Transform.UpdateSpeed(-speedToReduce * Time.deltaTime, 0, 0);
            
            // lastCollision is the most recent Enter, Stay or Exit contact; it is reused here
            // rather than waiting for a new collision event. An Exit carries no contact points, so
            // it waits for the next Enter or Stay of a contact that remains.
            if (lastCollision.contacts.Length > 0)
                HandleCollision(lastCollision);
        }
    }

    /// <summary>
    /// Tries the cases in order: ground landing (ground layer, LandingEnabled, slope under 45
    /// degrees), then a slow landing on any surface facing up enough, then a wall bounce; if none
    /// fits, nothing happens.
    /// </summary>
    protected virtual void HandleCollision(Collision collision)
    {
        if (LayerIsInLayerMask(collision.gameObject, groundLayerMask) && LandingEnabled && HandlePlayerLandingOnGround(collision))
        {
            return;
        }

        if (Player.Transform.CurrentSpeedPercentage <= nonGroundLandingSpeedPercentageThreshold)
        {
            Vector3 impactNormal = GetCollisionNormal(collision, false);
            float impactDotProduct = Vector3.Dot(impactNormal, Vector3.up);
            // With the default 0.15 a floor (dot 1) or roof qualifies, a vertical wall (dot 0) or
            // ceiling does not.
            if (impactDotProduct >= nonGroundLandingDotThreshold)
            {
                if (LandingEnabled)
                    HandlePlayerLandingOnNonGround(collision);
                // Returns even when landing is disabled, so a slow, upward-facing hit never wall
                // bounces.
                return;
            }
        }

        // Passed all other cases, that means it hit a wall or some roof

        // Check if it's a wall bounce layer
        if (LayerIsInLayerMask(collision.gameObject, wallBounceLayerMask) || LayerIsInLayerMask(collision.contacts[0].otherCollider.gameObject, wallBounceLayerMask))
        {
            if (WallBouncesEnabled)
                HandlePlayerWallBounce(collision);
            return;
        }
    }

    protected virtual void HandlePlayerWallBounce(Collision collision)
    {
        // Only one bounce per stretch of contact.
        if (wallBounceAllowed == false)
            return;

        wallBounceAllowed = false;

        if (PreWallbounce != null)
            PreWallbounce.Invoke(collision);

        // Speed multiplier calculation

        // The collided object's wallbounce factor reduces the bounce: 1 - wallbounceFactor
        float wallbounceMultiplier = 1f;
        ICollidable collisionOptions = collision.gameObject.GetComponent<ICollidable>();
        if (collisionOptions != null)
            wallbounceMultiplier = (1 - collisionOptions.wallbounceFactor);

        Vector3 impactNormal = GetCollisionNormal(collision);
        // The absolute value returned by UpdateRotationWithReflect serves as the impact dot for
        // the multiplier below.
        float impactDotProduct = Mathf.Abs(Player.Transform.UpdateRotationWithReflect(impactNormal, 0f));

        // According to the dot product and the minimal accepted dot product, the speed multiplier is calculated
        float impactDotValue = Mathf.Clamp01((impactDotProduct - wallBounceImpactDirectionDotThreshold) / (1f - wallBounceImpactDirectionDotThreshold));

        // With threshold 0.25, dot 0.625 gives (0.375 / 0.75) = 0.5; minimum 1 and maximum 0.2
        // then give 1 - 0.8 * 0.5 = 0.6 before the settings, object and scale factors.
        float speedMultiplier = wallBounceSpeedMultiplierMinimum - (wallBounceSpeedMultiplierMinimum - wallBounceSpeedMultiplierMaximum) * impactDotValue;
        speedMultiplier *= Player.Settings.wallBounceSpeedMultiplierFactor;
        speedMultiplier *= wallbounceMultiplier;
        speedMultiplier *= WallBouncesSpeedMultiplierScale;

        // Actual bounce

        float newSpeed = Player.Transform.CurrentSpeed * speedMultiplier;
        // Negative when the multiplier is below 1, e.g. speed 20 with multiplier 0.6 gives a new
        // speed of 12 and a delta of -8.
        float deltaSpeed = newSpeed - Player.Transform.CurrentSpeed;

        Debug.Log(string.Format("[Player] ProcessWallBounce: {0}, dot: {1} multiplier: {2}, speed: {3}, new speed: {4} ({5})", collision.gameObject, impactDotProduct.ToString("0.00"), speedMultiplier, Player.Transform.CurrentSpeed.ToString("0.00"), newSpeed.ToString("0.00"), Time.realtimeSinceStartup));

        Player.Transform.UpdateSpeed(deltaSpeed, wallBounceSpeedUpdateTime, 0);

        if (PostWallbounce != null)
            PostWallbounce.Invoke(collision);
    }

    /// <summary>
    /// Returns false for slopes of 45 degrees or more so HandleCollision can try the other cases;
    /// PreLanding fires only after that check passes.
    /// </summary>
    protected virtual bool HandlePlayerLandingOnGround(Collision collision)
    {
        Vector3 forward = Player.cachedRigidbody.transform.forward;
        // Uses the first contact's normal rather than the average.
        Vector3 groundNormal = GetCollisionNormal(collision, false);

        float groundSlopeToPlayerAngle = Vector3.Angle(Vector3.up, groundNormal);

        // If the angle between the world up vector and the ground normal is 45° or more, then it's not the ground
        if (groundSlopeToPlayerAngle >= 45)
        {
            return false;
        }

        if (PreLanding != null)
            PreLanding.Invoke(collision);

        // If the player's forward points against the ground normal beyond the threshold, the player gets into a crash stop
        float impactDotProduct = Vector3.Dot(forward, groundNormal);

        Debug.Log(string.Format("[Player] HandlePlayerLandingOnGround: {0}, impact dot: {1} ({2})", collision.gameObject, impactDotProduct.ToString("0.00"), Time.realtimeSinceStartup));

        bool processCrashLanding = Player.Transform.CurrentSpeedPercentage > landingSpeedPercentageOnImpactThreshold;

        Debug.Log(string.Format("[Player] HandlePlayerLandingOnGround: {0}, speed percentage: {1} ({2})", collision.gameObject, Player.Transform.CurrentSpeedPercentage.ToString("0.00"), Time.realtimeSinceStartup));

        // The crash-stop check comes first, so a bad orientation crashes regardless of speed.
        if (impactDotProduct <= groundCrashLandingDotThreshold)
        {
            ProcessPlayerCrash(collision, PlayerLandings.CrashStop);
        }
        else if (processCrashLanding)
        {
            ProcessPlayerCrash(collision, PlayerLandings.CrashGlide);
        }
        else
        {
            ProcessPlayerLand(collision, PlayerLandings.Successful);
        }

        if (PostLanding != null)
            PostLanding.Invoke(collision);

        return true;
    }

    protected virtual void HandlePlayerLandingOnNonGround(Collision collision)
    {
        if (PreLanding != null)
            PreLanding.Invoke(collision);

        Debug.Log(string.Format("[Player] HandlePlayerLandingOnNonGround: {0}, speed perc: {1}, ({2})", collision.gameObject, Player.Transform.CurrentSpeedPercentage.ToString("0.00"), Time.realtimeSinceStartup));

        ProcessPlayerLand(collision, PlayerLandings.Successful);

        if (PostLanding != null)
            PostLanding.Invoke(collision);
    }

    protected virtual void ProcessPlayerCrash(Collision collision, PlayerLandings landing)
    {
        Debug.Log("ProcessPlayerCrash: " + collision.gameObject + " (" + Time.realtimeSinceStartup + ")");

        DisablePlayerInput();
        Player.HandleLanding(landing);
    }

    /// <summary>
    /// A PlayerLandingTarget on the hit object upgrades the landing and subscribes a handler to
    /// Player.Landed that scores once the landing completes.
    /// </summary>
    protected virtual void ProcessPlayerLand(Collision collision, PlayerLandings landing = PlayerLandings.Successful)
    {
        Debug.Log("ProcessPlayerLand: " + collision.gameObject + " (" + Time.realtimeSinceStartup + ")");

        PlayerLandingTarget landingTarget = collision.gameObject.GetComponent<PlayerLandingTarget>();
        if (landingTarget)
        {
            landing = PlayerLandings.SuccessfulOnTarget;

            Player.Landed += player =>
                {
                    int score = landingTarget.CalculateScore(Player.cachedTransform.position);
                    // The same score is added to both the level score and the target score.
                    GameLevelProgress.Score += score;
                    GameLevelProgress.LandingTargetScore += score;

                    if (score > 0)
                    {
                        // Set only for positive scores, so a zero score still counts as an
                        // on-target landing kind but not as LandedOnTarget.
                        GameLevelProgress.LandedOnTarget = true;
                    }

                    // Plays the target's land animation after a one-second delay.
                    landingTarget.Invoke("StartLandAnimation", 1f);
                };
        }

        DisablePlayerInput();
        Player.HandleLanding(landing);
    }

    protected virtual void DisablePlayerInput()
    {
        Player.Input.enabled = false;
        Player.Transform.enabled = false;
        Player.Tricks.enabled = false;

        // Uses DisableCollision's default, so the rigidbody's velocities are zeroed and this
        // component stops reacting to further contacts.
        DisableCollision();
    }

    /// <summary>
    /// Unlike DisableCollision, velocities are kept unless asked otherwise.
    /// </summary>
    public void EnableCollision(bool resetVelocities = false)
    {
        enabled = true;

        foreach (Collider collider in colliders)
            collider.enabled = enabled;

        if(resetVelocities)
        {
            Player.cachedRigidbody.velocity = Vector3.zero;
            Player.cachedRigidbody.angularVelocity = Vector3.zero;
        }
    }

    public void DisableCollision(bool resetVelocities = true)
    {
        enabled = false;

        foreach (Collider collider in colliders)
            collider.enabled = enabled;

        if (resetVelocities)
        {
            Player.cachedRigidbody.velocity = Vector3.zero;
            Player.cachedRigidbody.angularVelocity = Vector3.zero;
        }
    }

    // Helper methods

    protected static bool LayerIsInLayerMask(GameObject go, LayerMask mask)
    {
        // One bit per layer, e.g. layer 8 gives 256; the mask matches when that bit is set.
        int layer = 1 << go.layer;

        if ((mask.value & layer) > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Callers need at least one contact point: with none, contacts[0] throws and the average
    /// divides by zero.
    /// </summary>
    protected static Vector3 GetCollisionPosition(Collision collision, bool average = true)
    {
        if (average == false)
        {
            return collision.contacts[0].point;
        }
        else
        {
            Vector3 sum = Vector3.zero;
            foreach (ContactPoint contact in collision.contacts)
            {
                sum += contact.point;
            }

            return sum / collision.contacts.Length;
        }
    }

    /// <summary>
    /// The averaged normal is the plain mean of the contact normals, with the same need for at
    /// least one contact.
    /// </summary>
    protected static Vector3 GetCollisionNormal(Collision collision, bool average = true)
    {
        if (average == false)
        {
            return collision.contacts[0].normal;
        }
        else
        {
            Vector3 sum = Vector3.zero;
            foreach (ContactPoint contact in collision.contacts)
            {
                sum += contact.normal;
            }

            return sum / collision.contacts.Length;
        }
    }
}
