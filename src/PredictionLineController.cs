/*
 * Predicts a flight path by simulating a hidden copy of the player. Initialize copies every public
 * instance field of the real player's transform controller onto the copy, turns off the copy's
 * altitude raycasts, then initializes and deactivates it and gives it the player's settings. Each
 * LateUpdate after that, the copy is placed at this object's pose and its movement and boost are
 * stepped in fixed intervals. Points are collected along the way, and the run stops at the first
 * linecast hit. Subclasses draw the line through StartPrediction, PredictionUpdated and
 * EndPrediction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PredictionLineController : MonoBehaviour  {
	public Player playerCopy;
	public int playerID;
	public LayerMask lineCastMask;

	[Space(8)]
	public float predictionTime = 1f;
	public float predictionInterval = 0.02f;
	public int pointPerCalculations = 1;
	protected RaycastHit raycastHitInfo;

	[Space(8)]
	public bool doLineCast = true;

	[Space(8)]
	public float hideTweenTime = 1f;

	protected List<Vector3> linePoints = new List<Vector3>();

	public int steps
	{
		// For example, predictionTime 1 and interval 0.02 give 50 steps, and the loop runs steps 1
		// to 49.
		get { return Mathf.FloorToInt(predictionTime / predictionInterval); }
	}

	protected virtual void Initialize()
	{
		Player player = Player.Retrieve(playerID);

		/// cache components and set them on the player copy
		PlayerTransformController transformController = player.Transform;
		PlayerTransformController transformControllerCopy = playerCopy.GetComponent<PlayerTransformController>();

		Type transformType = typeof(PlayerTransformController);
		System.Reflection.FieldInfo[] transformFields = transformType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

		foreach (System.Reflection.FieldInfo field in transformFields)
		{
			field.SetValue(transformControllerCopy, field.GetValue(transformController));
		}
		// Mask 0 matches no layers, so the copy's altitude raycasts hit nothing.
		transformControllerCopy.altitudeRaycastMask = 0;

		/// initialize
		playerCopy.Initialize();
		playerCopy.gameObject.SetActive(false);

		playerCopy.Settings = player.Settings;
	}

	protected virtual void LateUpdate()
	{
		if (! playerCopy.Initialized)
			return;

		playerCopy.Transform.UpdatePosition(transform.position);
		playerCopy.Transform.UpdateRotation(transform.rotation);

		playerCopy.Transform.AltitudeCalculationEnabled = false;
		playerCopy.Transform.MovementExtraLineCastEnabled = false;

		// predict
		int intSteps = steps;
		float percentage = 0f;

		Vector3 prevPoint = playerCopy.Transform.Position;

		// Clamped to at least 1 so the modulo below never divides by zero. The clamped value is
		// written back to the field.
		pointPerCalculations = Mathf.Max(pointPerCalculations, 1);
		linePoints.Clear();

		StartPrediction();
		for (int step = 1; step < intSteps; step++)
		{
			// For example, step 25 of 50 gives 0.5. Points are kept every pointPerCalculations
			// steps and at the last step; with 3, steps 1, 4, 7 and so on add points. Each point
			// is the position before that step's move.
			percentage = (float)step / (float)intSteps;

			// add points to the list to speed up rendering
			if ((step - 1) % pointPerCalculations == 0 || step == (intSteps - 1))
				linePoints.Add(prevPoint);

			// make prediction
			playerCopy.Transform.UpdateTransform(predictionInterval); 	// movement
			if (playerCopy.Boost) playerCopy.Boost.UpdateBoost(predictionInterval);	// boost
			Vector3 newPoint = playerCopy.Transform.Position;

			// linecast to check for collisions
			if (doLineCast)
			{
				if (Physics.Linecast(prevPoint, newPoint, out raycastHitInfo, lineCastMask, QueryTriggerInteraction.Ignore))
				{
					// On a hit, progress is reported and the loop stops without adding the end of
					// the hit segment.
					PredictionUpdated(percentage);
					break;
				}
			}
				
			Debug.DrawLine(prevPoint, newPoint, Color.red);

			prevPoint = newPoint;
			PredictionUpdated(percentage);
		}
		// Receives the percentage of the last step reached, or 0 when steps is below 2 and the
		// loop never ran.
		EndPrediction(percentage);
	}

	protected virtual void StartPrediction()
	{
	}

	protected virtual void PredictionUpdated(float perc)
	{
	}

	protected virtual void EndPrediction(float perc)
	{
	}
}
