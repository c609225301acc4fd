/*
 * Aims the prediction line from the live player and marks where it will hit. Firing from the
 * cannon starts a wait until the player's movement is enabled, then runs Initialize; landing hides
 * this object. Each LateUpdate mirrors the player's input and pose onto playerCopy before the base
 * prediction runs, StartPrediction copies the speed, gravity and boost state into the copy, and
 * EndPrediction places and tints a target marker at the smoothed hit point, or hides it when
 * nothing is hit.
 */
using UnityEngine;

public class PlayerPredictionLineController : PredictionLineController, IPlayerController
{
    [Space(8)]
    public Transform targetVisual;
    public Projector targetProjector;

    [Space(8)]
    public float positionOffsetClose;
    public float positionOffsetFar;

    [Space(8)]
    public float closeSize = 1f;
    public float farSize = 5f;

    [Space(8)]
    public Color closeColor = Color.white;
    public Color farColor = Color.white;

    /// <summary>
    /// Hold the last five hit points and prediction percentages; both are cleared when a prediction
    /// misses.
    /// </summary>
    System.Collections.Generic.List<Vector3> positionsBuffer = new System.Collections.Generic.List<Vector3>();
    System.Collections.Generic.List<float> percentageBuffer = new System.Collections.Generic.List<float>();

    public Player Player { get; set; }

    public void PlayerAwake()
    {
    }

    public void PlayerStart()
    {
        Player.FiredFromCannon += Player_FiredFromCannon;
        Player.Landed += Player_Landed;
    }

    void Player_Landed(Player player)
    {
        gameObject.SetActive(false);
    }

    System.Collections.IEnumerator WaitForInitialization()
    {
        // Wait for the player to exist and its movement to be enabled
        while (Player == null || Player.Transform.enabled == false) yield return null;

        Initialize();
    }

    void Player_FiredFromCannon(Player player)
    {
        // Started on GameLevelManager so the coroutine does not depend on this object being
        // active.
        GameLevelManager.Instance.StartCoroutine(WaitForInitialization());
    }

    protected override void LateUpdate()
    {
        // Skip until it's ready
        if (Player.Transform.enabled == false)
            return;

        playerCopy.Input.Horizontal = Player.Input.Horizontal;
        playerCopy.Input.Vertical = Player.Input.Vertical;

        transform.position = Player.cachedTransform.position;
        transform.rotation = Player.cachedTransform.rotation;

        base.LateUpdate();
    }

    protected override void StartPrediction()
    {
        playerCopy.Transform.CopySpeedsFrom(Player.Transform);

        playerCopy.Transform.GravityEnabled = Player.Transform.GravityEnabled;
        playerCopy.Transform.GravityScale = Player.Transform.GravityScale;
        playerCopy.Transform.Gravity = Player.Transform.Gravity;

        playerCopy.Transform.ResetToNeutralEnabled = Player.Transform.ResetToNeutralEnabled;

        playerCopy.Transform.SpeedLocked = Player.Transform.SpeedLocked;

        // The copy skips altitude calculation and the extra movement line cast.
        playerCopy.Transform.AltitudeCalculationEnabled = false;
        playerCopy.Transform.MovementExtraLineCastEnabled = false;

        if (playerCopy.Boost)
        {
            playerCopy.Boost.Player = null;
            // The copy's boost runs only when the real player is boosting.
            playerCopy.Boost.enabled = Player.Boost.InBoost;
            playerCopy.Boost.CopyBoostFrom(Player.Boost);
        }
    }

    protected override void EndPrediction(float percentage)
    {
        base.EndPrediction(percentage);

        if (raycastHitInfo.transform != null)
        {
            // Five-sample moving average, e.g. hits at x = 0, 1, 2, 3, 4 place the marker at x =
            // 2.
            int smoothBufferSize = 5;

            positionsBuffer.Add(raycastHitInfo.point);
            while (positionsBuffer.Count > smoothBufferSize)
                positionsBuffer.RemoveAt(0);

            percentageBuffer.Add(percentage);
            while (percentageBuffer.Count > smoothBufferSize)
                percentageBuffer.RemoveAt(0);

            Vector3 position = Vector3.zero;
            foreach (var item in positionsBuffer)
            {
                position += item;
            }
            position /= positionsBuffer.Count;
            float smoothPercentage = 0;
            foreach (var item in percentageBuffer)
            {
                smoothPercentage += item;
            }
            smoothPercentage /= percentageBuffer.Count;
            targetVisual.position = position;

            Quaternion lookRotation = Quaternion.LookRotation((Player.cachedTransform.position - position).normalized);
            Quaternion fromNormalRotation = Quaternion.LookRotation(raycastHitInfo.normal, Player.Transform.MovementForward);
            float slopeDot = Vector3.Dot(raycastHitInfo.normal, Player.Transform.MovementForward);

            // A normal perpendicular to the movement forward gives t = 0.5, halfway to the
            // normal-based rotation; a parallel one gives t = 0, pure look rotation.
            targetVisual.rotation = Quaternion.Slerp(lookRotation, fromNormalRotation, (1f - Mathf.Abs(slopeDot)) * 0.5f);
            // Smoothed percentage 0 uses the close offset, 1 the far offset, measured along the
            // marker's new forward.
            targetVisual.position += targetVisual.forward * Mathf.Lerp(positionOffsetClose, positionOffsetFar, smoothPercentage);
            targetVisual.gameObject.SetActive(true);

            targetProjector.material.color = Color.Lerp(closeColor, farColor, smoothPercentage);
            // Colour and projector size follow the same smoothed percentage, so the marker grows
            // and changes colour with distance.
            targetProjector.orthographicSize = Mathf.Lerp(closeSize, farSize, smoothPercentage);
        }
        else
        {
            targetVisual.gameObject.SetActive(false);
            positionsBuffer.Clear();
            percentageBuffer.Clear();
        }
    }
}
