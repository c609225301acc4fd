/*
 * Toggles HUD groups by level state. Stats and letters show when the level starts, all three
 * groups hide when it ends, and the buttons hide while the game is paused. Escape toggles pause
 * while the pause button is visible and no tutorial is active.
 */
using UnityEngine;

public class GameViewHUD : MonoBehaviour
{
	public GameObject playerStats;
	public GameObject buttons;
	public GameObject letters;
	
	[Space(8)]
	public GameObject pauseButton;

	protected virtual void Start()
	{
		playerStats.SetActive(false);

		// Subscribing in Start needs GameLevelManager.Instance to be set by then.
		GameLevelManager.Instance.LevelStarted += HandleLevelStarted;
		GameLevelManager.Instance.LevelEnded += HandleLevelEnded;
		GameLevelManager.Instance.GamePaused += HandleGamePaused;
	}

	protected virtual void Update()
	{
		if (pauseButton.activeInHierarchy)
		{
			if(TutorialManager.instance.IsActivated)
				return;
			
			bool inputMenu = false;
			
			if (Input.GetKeyUp(KeyCode.Escape) || inputMenu)
			{
				if (GameLevelManager.Instance.IsPaused)
				{
					GameLevelManager.Instance.ResumeGame();
				}
				else
				{
					GameLevelManager.Instance.PauseGame(true);
				}
			}
		}
	}
	
	protected virtual void HandleLevelStarted()
	{
		playerStats.SetActive(true);
		letters.SetActive(true);
	}
	
	protected virtual void HandleLevelEnded()
	{
		playerStats.SetActive(false);
		letters.SetActive(false);
		buttons.SetActive(false);

		// Once the level has ended, pause changes no longer show the buttons again.
		GameLevelManager.Instance.GamePaused -= HandleGamePaused;
	}
	
	protected virtual void HandleGamePaused(bool paused)
	{
		buttons.SetActive(!paused);
	}
		
	public virtual void PauseGame()
	{
		GameLevelManager.Instance.PauseGame(true);
	}
}
