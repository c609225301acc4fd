/*
 * Starts the chosen level music when the scene starts.
 */
using UnityEngine;

public class LevelAudioStart : MonoBehaviour
{
	public Clips.Background levelMusic;

	private void Start()
	{
		// The volume comes from the saved music setting inside PlayMusic.
		AudioManager.PlayMusic(this.levelMusic, 0.6f);
	}
}
