/*
 * Pauses the current level and all audio when the app loses focus or is suspended. On return, only
 * the audio is resumed, so the level stays paused.
 */
using UnityEngine;

public class ApplicationFocus : MonoBehaviour {

	private void OnApplicationFocus(bool focus) {
		if (!focus) {
			// The level is paused only while its pause button is active.
			if (GameLevelManager.Instance != null && GameLevelManager.Instance.gameViewHUD.pauseButton.activeInHierarchy) {
				GameLevelManager.Instance.PauseGame(true);
			}

			AudioManager.Pause();
		} else {
			AudioManager.UnPause();
		}
	}

	private void OnApplicationPause(bool pause) {
		if (pause) {
			if (GameLevelManager.Instance != null && GameLevelManager.Instance.gameViewHUD.pauseButton.activeInHierarchy) {
				GameLevelManager.Instance.PauseGame(true);
			}
			
			AudioManager.Pause();
		} else {
			AudioManager.UnPause();
		}
	}

}
