/*
 * Runs a cutscene scene, then returns to the scene it came from. PlayCutscene records the cutscene
 * and the current scene name in static fields, then loads the cutscene scene, whose Start reads
 * them back. Start loads the named cutscene additively, waits for its animator, removes the
 * loading panel and waits for the animation to finish. It then goes back to the recorded scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneManager : MonoBehaviour
{
	public static void PlayCutscene(Cutscenes scene)
	{
		CutsceneManager.sceneToPlay = scene;
		CutsceneManager.previousUnitySceneName = SceneLoader.CurrentSceneName;
		SceneLoader.LoadCutsceneScene();
	}

	private IEnumerator Start()
	{
        unlockedPanel.Deactivate();
		// Example: Cutscenes value X loads the scene "Cutscene_X".
		yield return SceneManager.LoadSceneAsync(string.Format("Cutscene_{0}", CutsceneManager.sceneToPlay.ToString()), LoadSceneMode.Additive);
		yield return new WaitWhile(() => CutsceneAnimator.instance == null);
		LoadingPanel loading = IPanel.Find<LoadingPanel>();
		if (loading)
		{
			// The short delay lets the loading panel show until the cutscene has begun.
			UnityEngine.Object.Destroy(loading.gameObject, 0.15f);
		}
		bool animating = true;
		// The callback clears the local flag that the next wait polls.
		CutsceneAnimator.instance.PlayAnimation(delegate
		{
			animating = false;
		});
		yield return new WaitWhile(() => animating);
		yield return new WaitForSeconds(0.25f);
		// A scene counts as a game scene only when its name exactly matches a CF_GameArenas name.
		if (this.IsPreviousSceneGameScene())
		{
			CF_GameArenas arena;
			this.GetPreviousGameScene(out arena);
			// A return from Paris skips the unlock panel and reloads the game scene right away.
			if (arena != CF_GameArenas.Paris)
			{
				this.unlockedPanel.UnlocksCharacter = false;
				this.unlockedPanel.Activate();
				// Waits frame by frame until the player closes the panel.
				while (this.unlockedPanel.IsActivated)
				{
					yield return null;
				}
				yield return new WaitForSeconds(2f);
			}
			SceneLoader.LoadGameScene(CutsceneManager.previousUnitySceneName);
		}
		else
		{
			SceneLoader.LoadScene(CutsceneManager.previousUnitySceneName);
		}
	}

	private bool GetPreviousGameScene(out CF_GameArenas arena)
	{
		if (this.IsPreviousSceneGameScene())
		{
			// IsPreviousSceneGameScene has already matched the name exactly, so the parse finds
			// the value.
			arena = (CF_GameArenas)Enum.Parse(typeof(CF_GameArenas), CutsceneManager.previousUnitySceneName);
			return true;
		}
		// Placeholder value when the scene is not a game scene; the false return marks it as such.
		arena = CF_GameArenas.SpanishArena;
		return false;
	}

	private bool IsPreviousSceneGameScene()
	{
		List<string> list = new List<string>(Enum.GetNames(typeof(CF_GameArenas)));
		return list.Contains(CutsceneManager.previousUnitySceneName);
	}

	private static Cutscenes sceneToPlay;

	private static string previousUnitySceneName;

	public UnlockedPanel unlockedPanel;
}
