/*
 * Drives the character's Animator. Each frame it feeds steering input and speed percentage into
 * blend parameters unless a trick is running. Trick start and finish events fire the special
 * triggers. Landing calls map each landing result to one or two named animations through
 * PlayAnimation, which raises AnimationStarted after setting the parameter. PlayerStart must run
 * before anything plays an animation, because it fetches the Animator and subscribes to the trick
 * events; Update stays idle until then.
 */
using System;
using UnityEngine;

public class PlayerAnimationsController : MonoBehaviour, IPlayerController 
{
	public delegate void AnimationDelegate(CF_CharacterAnimations animation);

	#region public members
	/// <summary>
	/// The animation played by the Test Animation context menu item, which works only in play mode.
	/// </summary>
	[Header("Debug")]
	public CF_CharacterAnimations animationToTest;

	/// <summary>
	/// Raised after PlayAnimation sets a parameter, passing the animation that was requested.
	/// </summary>
	public event AnimationDelegate AnimationStarted;
	#endregion

	#region IPlayerController implementation
	public Player Player
	{
		get;
		set;
	}

	public virtual void PlayerAwake()
	{
	}

	public virtual void PlayerStart()
	{
		// Takes the first Animator found under the player. If there is none, Update does nothing.
		animator = Player.GetComponentInChildren<Animator>();

		Player.Tricks.TrickStarted += HandleTrickStarted;
		Player.Tricks.TrickFinished += HandleTrickFinished;
	}
	#endregion

	#region protected members
	protected Animator animator
	{
		get;
		private set;
	}

	[ContextMenu("Test Animation")] 
	protected void TestAnimation()
	{
		if (Application.isPlaying)
		{
			PlayAnimation(animationToTest);
		}
	}

	protected virtual void Update()
	{
		if (! animator)
			return;

		// Tricks take priority: while one is running, the Horizontal and Vertical parameters keep
		// their last values.
		if (ProcessTricks())
			return;
		if (ProcessInput())
			return;
	}

	protected virtual void HandleTrickStarted(PlayerTricks trick)
	{
		// The trigger name is hashed on each call, and the special start and stop are also written
		// to the error log.
		animator.SetTrigger(Animator.StringToHash("SpecialStart"));

		Debug.LogError("PlayerAnimationsController.SpecialStart");
	}

	protected virtual void HandleTrickFinished(PlayerTricks trick)
	{
		animator.SetTrigger(Animator.StringToHash("SpecialStop"));

		Debug.LogError("PlayerAnimationsController.SpecialStop");
	}

	protected virtual bool ProcessTricks()
	{
		if (Player.Tricks.MakingTrick)
			return true;
		return false;
	}

	protected virtual bool ProcessInput()
	{
		// Vertical is driven by the speed percentage, not by a vertical input axis.
		animator.SetFloat(Animator.StringToHash("Horizontal"), Player.Input.Horizontal);
		animator.SetFloat(Animator.StringToHash("Vertical"), Player.Transform.CurrentSpeedPercentage);

		return false;
	}
	#endregion

	#region IPlayerAnimationsController implementation
	public virtual void PlayLandingStartAnimation(PlayerLandings landing)
	{
		switch (landing)
		{
			case PlayerLandings.Successful:
			case PlayerLandings.SuccessfulOnTarget:
				PlayAnimation(CF_CharacterAnimations.LandStart);
				break;

			// A glide crash fires the landing start trigger and then also sets the LandFail flag.
			case PlayerLandings.CrashGlide:
				PlayAnimation(CF_CharacterAnimations.LandStart);
				PlayAnimation(CF_CharacterAnimations.LandFail);
				break;

			case PlayerLandings.CrashStop:
				// nothing, wait for crash animation
				break;

			// Landings without a mapping throw, so a new PlayerLandings value needs a case in both
			// landing methods.
			default:
				throw new NotImplementedException();
		}
	}

	public virtual void PlayLandingAnimation(PlayerLandings landing)
	{
		switch (landing)
		{
			case PlayerLandings.Successful:
			case PlayerLandings.SuccessfulOnTarget:
				PlayAnimation(CF_CharacterAnimations.LandSuccess);
				break;

			case PlayerLandings.CrashGlide:
				PlayAnimation(CF_CharacterAnimations.LandCrashOnFloor);
				break;

			case PlayerLandings.CrashStop:
				PlayAnimation(CF_CharacterAnimations.LandCrashToWall);
				break;

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Landing results are set as bools that stay true, while idle, DownToUp and LandStart are one-shot
	/// triggers.
	/// </summary>
	public virtual void PlayAnimation(CF_CharacterAnimations animation)
	{
		switch (animation)
		{
			case CF_CharacterAnimations.LandStart:
				animator.SetTrigger(Animator.StringToHash("LandStart"));
				break;
			case CF_CharacterAnimations.LandSuccess:
				animator.SetBool(Animator.StringToHash("LandSuccess"), true);
				break;
			case CF_CharacterAnimations.LandFail:
				animator.SetBool(Animator.StringToHash("LandFail"), true);
				break;
			case CF_CharacterAnimations.LandCrashOnFloor:
				animator.SetBool(Animator.StringToHash("LandFailFloor"), true);
				break;
			case CF_CharacterAnimations.LandCrashToWall:
				animator.SetBool(Animator.StringToHash("LandFailWall"), true);
				break;

			case CF_CharacterAnimations.IdleStand:
				animator.SetTrigger(Animator.StringToHash("IdleStand"));
				break;
			case CF_CharacterAnimations.IdleVariation1:
				animator.SetTrigger(Animator.StringToHash("IdleVariation1"));
				break;
			case CF_CharacterAnimations.IdleVariation2:
				animator.SetTrigger(Animator.StringToHash("IdleVariation2"));
				break;
			case CF_CharacterAnimations.IdleSelected:
				animator.SetTrigger(Animator.StringToHash("IdleSelect"));
				break;
			case CF_CharacterAnimations.DownToUpSuccess:
				animator.SetTrigger(Animator.StringToHash("DownToUpSuccess"));
				break;
			case CF_CharacterAnimations.DownToUpIdle:
				animator.SetTrigger(Animator.StringToHash("DownToUpIdle"));
				break;

			default:
				throw new NotImplementedException();
		}

		// Listeners hear of an animation only after its parameter is set. An unmapped animation
		// throws before the event is raised.
		if (AnimationStarted != null)
			AnimationStarted(animation);
	}
	#endregion
}
