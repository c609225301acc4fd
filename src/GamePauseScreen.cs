/*
 * A singleton pause panel. Show stores a resume callback, makes the panel interactable and
 * activates it, and ResumeGame hides it before running that callback. Restart and Quit resume
 * first, then load a scene.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class GamePauseScreen : IPanel
{
	#region properties

	private Action resumed;

	#endregion

	#region Instantiation

	public static GamePauseScreen Instance
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake ();

		// Instance is set here, so the static Show and Hide need this Awake to have run first.
		Instance = this;

		Deactivate();
	}

	public static void Show(Action resumed)
	{
		Instance.GetComponent<CanvasGroup>().interactable = true;
		Instance.resumed = resumed;
		Instance.Activate();
		NonPointerNavigationChecker.Enabled = true;	
		// The selection is cleared so that keyboard or gamepad navigation starts from nothing.
		EventSystem.current.SetSelectedGameObject(null);
	}
	
	public static void Hide()
	{
		Instance.GetComponent<CanvasGroup>().interactable = false;
		Instance.Deactivate();
	}

	#endregion

	#region events
	
	public virtual void ResumeGame()
	{
		Hide();

		if (resumed != null)
		{
			resumed.Invoke();
		}
	}

	public virtual void RestartGame()
	{
		ResumeGame();
		SceneLoader.ReloadScene();
	}
	
	public virtual void SaveGame()
	{
	}
	
	public virtual void QuitGame()
	{
		ResumeGame();
		SceneLoader.LoadScene ("MenuPanels");
	}

	#endregion
}
