/*
 * Plays all game audio through three AudioSource components on one object that lives across scene
 * loads: one for one-shot effects, one for the looping wind and one for music. The object is built
 * at load, before any scene code calls in. Clips are found by enum value in the Clips asset loaded
 * from Resources, and the saved music and effect volume settings scale what plays. Pause and
 * UnPause work as a pair: WindPause records whether the wind was playing, so UnPause resumes only
 * what Pause stopped.
 */
using System;
using UnityEngine;

public class AudioManager
{
	public static Clips clips = null;

	public static AudioSource sfxSource = null;

	public static AudioSource windSource = null;

	public static AudioSource musicSource = null;

	public static float musicMultiplier;

	public static float sfxMultiplier;

	[RuntimeInitializeOnLoadMethod]
	private static void Initialize()
	{
        GameObject gameObject = new GameObject("[AudioPlayer]");
		sfxSource = gameObject.AddComponent<AudioSource>();
		windSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		clips = Resources.Load<Clips>("Clips");
		// Reads the saved settings, passing 0.8 as the default value.
		musicMultiplier = GameProgress.GetGlobalVariable<float>("musicVolume", 0.8f);
		sfxMultiplier = GameProgress.GetGlobalVariable<float>("sfxVolume", 0.8f);
		// Keeps the sources across scene changes, so the static fields still point at live
		// components after a new scene loads.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public static void PauseWind()
	{
		AudioManager.windSource.Pause();
	}

	public static void UnPauseWind()
	{
		AudioManager.windSource.UnPause();
	}

	public static void PlayWind(Clips.SFX clip, float volume)
	{
		foreach (Clips.SoundEffect soundEffect in AudioManager.clips.sfx)
		{
			if (soundEffect.name == clip)
			{
				Debug.Log("PLAY:" + soundEffect.name);
				AudioManager.windSource.clip = soundEffect.clip;
				// The wind starts silent. ChangeWindSFX later sets its volume and pitch from the
				// flight speed.
				AudioManager.windSource.volume = 0f;
				AudioManager.windSource.Play();
				AudioManager.windSource.loop = true;
				return;
			}
		}
		Debug.LogError("Sound effect not found! please add it to the Scriptable Object");
	}

	/// <summary>
	/// Set by Pause when it pauses a playing wind; cleared by UnPause as it resumes it.
	/// </summary>
	private static bool WindPause;

	public static void ChangeWindSFX(float speed)
	{
		// Example: speed 0.6 gives volume 0.3 × 0.8 = 0.24 at the default multiplier, and pitch 1.
		// Speed 3 gives volume 0.5 × 0.8 = 0.4 and pitch 2.
		float volume = Mathf.Clamp(speed * 0.5f, 0f, 0.5f) * AudioManager.sfxMultiplier;
		float pitch = Mathf.Clamp(speed, 1f, 2f);
		AudioManager.windSource.volume = volume;
		AudioManager.windSource.pitch = pitch;
	}

	public static void PlaySFX(Clips.SFX clip, float volume = 1f)
	{
		foreach (Clips.SoundEffect soundEffect in AudioManager.clips.sfx)
		{
			if (soundEffect.name == clip)
			{
				// PlayOneShot lets effects overlap on the one source without cutting each other
				// off.
				AudioManager.sfxSource.PlayOneShot(soundEffect.clip, volume * AudioManager.sfxMultiplier);
				return;
			}
		}
		Debug.LogError("Sound effect not found! please add it to the Scriptable Object");
	}

	public static void PlayMusic(Clips.Background clip, float volume)
	{
		foreach (Clips.Music music in AudioManager.clips.music)
		{
			if (music.name == clip)
			{
				Debug.Log("PLAY:" + music.name);
				// Music volume comes from musicMultiplier, not from the volume argument.
				AudioManager.musicSource.volume = AudioManager.musicMultiplier;
				AudioManager.musicSource.loop = true;
				AudioManager.musicSource.clip = music.clip;
				AudioManager.musicSource.Play();
				return;
			}
		}
		Debug.LogError("Music not found! please add it to the Scriptable Object");
	}

	public static void ChangeMusicVolume()
	{
		// Call this after musicMultiplier changes, so the new value reaches the track that is
		// already playing.
		AudioManager.musicSource.volume = AudioManager.musicMultiplier;
	}

	public static void Pause()
	{
		AudioManager.musicSource.Pause();
		if (AudioManager.windSource.isPlaying)
		{
			AudioManager.WindPause = true;
			AudioManager.PauseWind();
		}
	}

	public static void UnPause()
	{
		AudioManager.musicSource.UnPause();
		if (AudioManager.WindPause)
		{
			AudioManager.WindPause = false;
			AudioManager.UnPauseWind();
		}
	}
}
