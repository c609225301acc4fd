/*
 * Plays the salto trick as one full turn of playerTransform around its local x axis. The handler
 * registered in PlayerAwake stores the finished callback and starts a coroutine. That coroutine
 * tweens a value from 0 to 1 with iTween and calls the callback once saltoTime and the end of a
 * frame have passed. Cancelling stops the tween and the coroutine and restores the saved starting
 * angles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class PlayerTricksVisualsController : MonoBehaviour, IPlayerController 
{
	public Transform playerTransform;

	private Coroutine saltoSequenceCoroutine;
	private Action saltoSequenceFinished;
	private Vector3 saltoPreSequenceEulerAngles;

	[Header("Salto")]
	public float saltoTime = 1f;
	public iTween.EaseType saltoEaseType = iTween.EaseType.easeInCubic;

	#region IPlayerController implementation
	public Player Player
	{
		get;
		set;
	}

	public virtual void PlayerAwake()
	{
		Sequences.RegisterSequenceHandler(PlayerTricks.Salto.ToString(), HandleSaltoSequence);
	}

	public virtual void PlayerStart()
	{
	}
	#endregion

	#region MonoBehaviour implementation
	protected virtual void OnDestroy()
	{
		Sequences.UnregisterSequenceHandler(PlayerTricks.Salto.ToString(), HandleSaltoSequence);
	}
	#endregion

	#region salto methods
	protected virtual bool HandleSaltoSequence(string sequence, object sequenceStarter, Action sequencedFinishedCallback, out Action cancelSequenceHandler)
	{
		cancelSequenceHandler = CancelSaltoSequence;
		saltoSequenceFinished = sequencedFinishedCallback;

		saltoSequenceCoroutine = StartCoroutine(RunSaltoSequence());

		return false;
	}

	protected virtual IEnumerator RunSaltoSequence()
	{
		saltoPreSequenceEulerAngles = playerTransform.localEulerAngles;

		// iTween calls UpdatePlayerSaltoRotation by the name given in onupdate, so renaming that
		// method stops the rotation.
		iTween.ValueTo(gameObject, iTween.Hash("time", saltoTime,
			"from", 0f,
			"to", 1f,
			"easetype", saltoEaseType,
			"onupdate", "UpdatePlayerSaltoRotation"
			));

		yield return new WaitForSeconds(saltoTime);

		yield return new WaitForEndOfFrame();
		if (saltoSequenceFinished != null)
			saltoSequenceFinished();
	}

	protected virtual void UpdatePlayerSaltoRotation(float value)
	{
		// Resetting to the saved angles first makes each update an absolute rotation. For example,
		// value 0.5 gives exactly half a turn from the start, not half a turn added to the
		// previous frame.
		playerTransform.localEulerAngles = saltoPreSequenceEulerAngles;
		playerTransform.Rotate(360 * value, 0, 0);
	}

	protected virtual void CancelSaltoSequence()
	{
		iTween.Stop(gameObject);

		StopCoroutine(saltoSequenceCoroutine);
		playerTransform.localEulerAngles = saltoPreSequenceEulerAngles;
	}
	#endregion
}
