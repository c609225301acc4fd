/*
 * Plays the cannon-fire sequence. When the sequence system asks for CannonFire, a coroutine fires
 * the cannon animation and sound, puts the player at the muzzle and turns its movement and
 * collision back on. It then glides the cannon camera onto the player's follow camera and hands
 * the view to it. CannonAwake registers the handler and OnDestroy removes that same delegate.
 * CannonStart must run before the sequence starts: it caches the player and follow camera the
 * coroutine uses, and it disables the follow camera's cameras, which the coroutine turns back on
 * at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CannonFireSequenceController : MonoBehaviour, ICannonController 
{
	public Camera cannonCamera;

	[Space(8)]
	public Transform playerPosition;
	public Transform playerCamPosition;

	protected Player player;
	protected SimpleCameraFollow playerCam;

	/// <summary>
	/// Holds the running fire coroutine so the stop handler can halt it. It is set to null once
	/// stopped, so a repeated stop call does nothing.
	/// </summary>
	protected Coroutine sequenceCoroutine;

	/// <summary>
	/// Seconds the cannon camera takes to blend onto the player's follow camera after the finished
	/// callback.
	/// </summary>
	public float cameraLerpTime = 0.5f;
	/// <summary>
	/// Seconds waited after firing before the finished callback runs and the camera blend begins.
	/// </summary>
	public float animationFinishedDelay = 0.5f;

	#region ICannonController implementation
	public Cannon Cannon
	{
		get;
		set;
	}

	public void CannonAwake()
	{
		Sequences.RegisterSequenceHandler(CF_Sequences.CannonFire.ToString(), HandleSequenceDelegate);
	}

	protected virtual void OnDestroy()
	{
		Sequences.UnregisterSequenceHandler(CF_Sequences.CannonFire.ToString(), HandleSequenceDelegate);
	}

	public void CannonStart()
	{
		player = Player.Retrieve(Cannon.playerID);
		playerCam = player.GetComponentInChildren<SimpleCameraFollow>();

		// The follow camera's object is activated but its script is disabled, so it stays put
		// until the coroutine has placed the player.
		playerCam.gameObject.SetActive(true);
		playerCam.enabled = false;

		// disable other cameras
		Camera[] cams = playerCam.GetComponentsInChildren<Camera>();
		foreach (Camera c in cams)
			c.enabled = false;
	}
	#endregion

	#region sequence delegate
	protected virtual bool HandleSequenceDelegate(string sequence, object sequenceStarter, Action finishedCallback, out Action stoppedHandler)
	{
		// Gives the sequence system HandleCannonFireSequenceStopped so it can cut the coroutine
		// short.
		stoppedHandler = HandleCannonFireSequenceStopped;

		sequenceCoroutine = StartCoroutine(RunCannonFireSequence(finishedCallback));

		return true;
	}

	protected IEnumerator RunCannonFireSequence(Action finishedCallback)
	{
		// Sets the character's pivot offset to full and waits one frame before the cannon fires.
		player.Character.PivotOffsetPercentage = 1f;
		yield return null;

		Cannon.Animation.StartCannonFireAnimation(null);

		AudioManager.PlaySFX(Clips.SFX.CannonExplosion, 1);

		// move the player to the cannon
		player.cachedTransform.position	= playerPosition.position;
		player.cachedTransform.rotation = playerPosition.rotation;
		player.HandleFiredFromCannon();

		// transition to the player's cam position
		playerCam.transform.position = playerCamPosition.position;
		playerCam.transform.rotation = playerCamPosition.rotation;

		// The player's whole hierarchy, movement and collision come back on only after it has been
		// placed at the muzzle.
		player.transform.root.gameObject.SetActive(true);
		player.Transform.enabled = true;
		player.Collision.EnableCollision(true);

		// The follow camera starts tracking the player, and the cannon camera stops listening for
		// audio.
		playerCam.enabled = true;
		cannonCamera.GetComponent<AudioListener>().enabled = false;

		yield return new WaitForSeconds(animationFinishedDelay);

		if (finishedCallback != null)
			finishedCallback();

		// The blend starts from wherever the cannon camera is after the delay. It is timed with
		// real time, so Time.timeScale does not affect it.
		Transform ct = cannonCamera.transform;
		float startTime	= Time.realtimeSinceStartup;
		Vector3 startPos = ct.position;
		Quaternion startRot	= ct.rotation;

		while (true) 
		{
			// The target is read every frame because the follow camera keeps moving with the
			// player.
			Vector3 targetPos = playerCam.transform.position;
			Quaternion targetRot = playerCam.transform.rotation;

			float p	= Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / cameraLerpTime);
			// Sine ease-out. For example, halfway through cameraLerpTime p is 0.5, which becomes
			// sin(π/4) ≈ 0.71, so the camera moves fast at first and slows as it arrives.
			p = Mathf.Sin(p * Mathf.PI * 0.5f);

			ct.position = Vector3.Lerp(startPos, targetPos, p);
			ct.rotation = Quaternion.Slerp(startRot, targetRot, p);

			// The loop breaks only after p = 1 has been applied, so the last frame lands exactly
			// on the follow camera.
			if (p >= 1)
				break;

			yield return null;
		}

		// The cannon camera is switched off, and the follow camera's cameras that CannonStart
		// disabled are turned back on.
		playerCam.gameObject.SetActive(true);
		cannonCamera.gameObject.SetActive(false);

		// enable other cameras
		Camera[] cams = playerCam.GetComponentsInChildren<Camera>();
		foreach (Camera c in cams)
			c.enabled = true;
	}

	protected virtual void HandleCannonFireSequenceStopped()
	{
		if (sequenceCoroutine != null)
		{
			StopCoroutine(sequenceCoroutine);
			sequenceCoroutine = null;

			// Looks up the follow camera again through Cannon.currentPlayer instead of using the
			// cached playerCam.
			Cannon.currentPlayer.GetComponentInChildren<SimpleCameraFollow>().enabled = true;
		}
	}
	#endregion
}
