/*
 * Draws the player's predicted flight path while the cannon is aimed. Setup waits until the cannon
 * is assigned and its transform controller is enabled, then subscribes to CannonFired. Each
 * prediction gives the simulated player copy full-strength launch speed, draws the resulting
 * points and stores the last one as endPoint for the camera. When the cannon fires, the line
 * disables itself and fades out.
 */
using UnityEngine;
using System.Collections;

public class CannonPredictionLineController : PredictionLineController, ICannonController
{
    public Cannon Cannon { get; set; }

    [Space(8)]
    public FlatLineRenderer visuals;

    private Color startColor;
    private Color endColor;

    public Vector3 endPoint;

    public void CannonAwake()
    {
        startColor = visuals.startColor;
        endColor = visuals.endColor;
    }

    public void CannonStart()
    {
        StartCoroutine(WaitForInitialization());
    }

    IEnumerator WaitForInitialization()
    {
        while (Cannon == null || !Cannon.Transform.enabled)
        {
            yield return null;
        }

        Initialize();
    }

    protected override void Initialize()
    {
        base.Initialize();

        Cannon.CannonFired += Cannon_CannonFired;
    }

    void Cannon_CannonFired(Cannon cannon)
    {
        this.enabled = false;
        HideLineRenderer();
    }

    protected override void LateUpdate()
    {
        // Prediction pauses whenever cannon input is disabled, as it is during firing.
        if (!Cannon.Input.enabled)
        {
            return;
        }

        base.LateUpdate();
    }

    protected override void StartPrediction()
    {
        Cannon.Transform.UpdatePlayerSpeed(1, playerCopy);
    }

    protected override void EndPrediction(float perc)
    {
        visuals.UpdateTrail(linePoints);

        endPoint = linePoints[linePoints.Count - 1];
    }

    protected void HideLineRenderer()
    {
        // iTween calls UpdateLineRenderer by name with values from 0 to 1 over hideTweenTime.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "time", hideTweenTime,
            "from", 0f,
            "to", 1f,
            "easetype", iTween.EaseType.linear,
            "onupdate", "UpdateLineRenderer"
            ));
    }

    protected void UpdateLineRenderer(float t)
    {
        Color fadedStartColor = startColor;
        fadedStartColor.a = 0;
        Color fadedEndColor = endColor;
        fadedEndColor.a = 0;

        visuals.startColor = Color.Lerp(startColor, fadedStartColor, t);
        visuals.endColor = Color.Lerp(endColor, fadedEndColor, t);

        // At t = 0.5 both alphas are half their cached values; at 1 the object is deactivated.
        if (t >= 1)
        {
            gameObject.SetActive(false);
        }

        visuals.UpdateTrail(linePoints);
    }
}
