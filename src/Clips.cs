/*
 * Asset that pairs enum names with audio clips, loaded by AudioManager from Resources under
 * "Clips". AudioManager searches the arrays in order and uses the first entry whose name matches.
 * A name with no entry logs an error and plays nothing, so each enum value used in code needs an
 * entry here.
 */
using System;
using UnityEngine;

public class Clips : ScriptableObject
{
	public SoundEffect[] sfx;

	public Music[] music;

	[Serializable]
	public class SoundEffect
	{
		public SFX name;

		public AudioClip clip;
	}

	[Serializable]
	public class Music
	{
		public Background name;

		public AudioClip clip;
	}

	/// <summary>
	/// Keys for sfx entries. A later duplicate of a name is never reached.
	/// </summary>
	public enum SFX
	{
		InteractableBoostRing,
		InteractableBoostDirectional,
		InteractableBounceReflect,
		InteractableBounceFixedDirection,
		InteractableBounceSphere,
		InteractableCoinBronze,
		InteractableCoinSilver,
		InteractableCoinGold,
		InteractableCollectable,
		InteractableFlag,
		FlyingWind,
		CannonExplosion,
		CannonSizzle,
		CannonFail,
		CannonMovement,
		CrashRoll,
		CrashRollIntoObject,
		CrashImpact,
		LandingImpact,
		LandingCheer,
		MenuClick,
		MenuPositive,
		MenuNegative,
		CharBockli,
		CharEd,
		CharEdda,
		CharEurophant,
		CharLouis,
		UnlockCoins
	}

	/// <summary>
	/// Keys for music entries, used by scenes through LevelAudioStart.
	/// </summary>
	public enum Background
	{
		Splash,
		Loading,
		Menu,
		BlackForest,
		Paris,
		SpanishArena,
		SwissAlps
	}
}
