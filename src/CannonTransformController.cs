/*
 * Aims the cannon from input each enabled frame. Horizontal input turns the cannon's cached
 * transform about the up axis, and vertical input tilts cannonBarrelPivot. Both are clamped to
 * their angle limits. UpdatePlayerSpeed turns a fire strength into a launch speed.
 */
using UnityEngine;

public class CannonTransformController : MonoBehaviour, ICannonController
{
    public Cannon Cannon { get; set; }

    [Header("References")]
    public Transform cannonBarrelPivot;
    public Transform playerPosition;

    [Header("Input")]
    public float horizontalInputSpeed = 10;
    public float verticalInputSpeed = 10;

    [Header("Rotation"), Range(0, 120)]
    public float rotateLeftMaxAngle = 90;
    [Range(0, 120)]
    public float rotateRightMaxAngle = 90;
    [Range(0, 90)]
    public float rotateUpMaxAngle = 45;
    [Range(-45, 45)]
    public float rotateDownMaxAngle = 45;

    [Range(0, 3), Header("Cannon Fire")]
    public float minimumFireStrengthPlayerSpeedCapPercentage = 0.5f;
    [Range(0, 3)]
    public float maximumFireStrengthPlayerSpeedCapPercentage = 1;

    public void CannonAwake()
    {
    }

    public void CannonStart()
    {
    }

    protected virtual void Update()
    {
        ProcessHorizontalRotation();
        ProcessVerticalRotation();
    }

    protected virtual void ProcessHorizontalRotation()
    {
        // Degrees this frame: input 1, speed 10, factor 1 and deltaTime 0.02 give 0.2.
        float rotation = Cannon.Input.Horizontal * (horizontalInputSpeed * Cannon.Settings.horizontalInputSpeedFactor) * Time.deltaTime;

        Cannon.cachedTransform.Rotate(Vector3.up, rotation);
        Vector3 euler = Cannon.cachedTransform.localEulerAngles;

        // Euler angles come back in the range 0 to 360, so 350 becomes -10 before it is clamped
        // against the left and right limits.
        if (euler.y > 180)
        {
            euler.y -= 360;
        }

        euler.y = Mathf.Clamp(euler.y, -rotateLeftMaxAngle, rotateRightMaxAngle);

        Cannon.cachedTransform.localEulerAngles = euler;
    }

    protected virtual void ProcessVerticalRotation()
    {
        float rotation = Cannon.Input.Vertical * (verticalInputSpeed * Cannon.Settings.verticalInputSpeedFactor) * Time.deltaTime;

        cannonBarrelPivot.Rotate(Vector3.right, rotation);
        Vector3 euler = cannonBarrelPivot.localEulerAngles;

        if (euler.x > 180)
        {
            euler.x -= 360;
        }

        // Upward tilt is negative x; with both limits at 45, an x of 300 becomes -60 and is
        // clamped to -45.
        euler.x = Mathf.Clamp(euler.x, -rotateUpMaxAngle, rotateDownMaxAngle);

        cannonBarrelPivot.localEulerAngles = euler;
    }

    public virtual void UpdatePlayerSpeed(float strength01, Player player = null)
    {
        float minStrength = minimumFireStrengthPlayerSpeedCapPercentage * Cannon.Settings.minimumFireStrengthPlayerSpeedFactor;
        float maxStrength = maximumFireStrengthPlayerSpeedCapPercentage * Cannon.Settings.maximumFireStrengthPlayerSpeedFactor;

        // Example: caps of 0.5 and 1 with factors of 1 and a strength of 0.5 give 0.75; with a
        // SpeedCap of 20 the speed is 15. The cap always comes from the current player, even when
        // another player, such as the prediction copy, receives the speed.
        float strengthMultiplier = minStrength + (maxStrength - minStrength) * strength01;
        float cannonSpeed = strengthMultiplier * Cannon.currentPlayer.Transform.SpeedCap;

        if (player == null)
        {
            player = Cannon.currentPlayer;
        }

        player.Transform.CurrentSpeed = cannonSpeed;
    }
}
