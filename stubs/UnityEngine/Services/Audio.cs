// Stand-in for Unity's AudioSource, AudioClip and AudioListener (not Unity): they keep their values and play state, no sound is made
// (PlayOneShot prints the effect's name).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		/// <summary>Stand-in only: the clip and volume scale of the last PlayOneShot.</summary>
		public AudioClip lastOneShotClip;
		public float lastOneShotVolume;
		bool playing, paused;
		float started, pausedAt;

		/// <summary>A non-looping source stops once its clip's length has passed in Time.time.</summary>
		public bool isPlaying { get { return playing && !paused && clip != null && (loop || Time.time - started < clip.length); } }

		public void Play() { playing = true; paused = false; started = Time.time; }
		public void Pause() { if (isPlaying) { paused = true; pausedAt = Time.time; } }
		public void UnPause() { if (paused) { paused = false; started += Time.time - pausedAt; } }
		/// <summary>Prints the effect's name, as a player would hear it.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			System.Console.WriteLine("[PlayOneShot] " + (clip != null ? clip.name : "no clip"));
			lastOneShotClip = clip; lastOneShotVolume = volumeScale;
		}
	}

	public class AudioListener : Behaviour { }
}
