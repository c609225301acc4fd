/*
 * Static scene switching in which every load passes through the "Loading" scene. A public call
 * starts a coroutine on a hidden helper object. The coroutine loads "Loading", waits while a
 * LoadingPanel can still be found, pauses briefly, then loads the target. Game levels also record
 * progress and add "InGameSetup" on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    private static MonoBehaviour coroutineHelper;

    private class CoroutineHelperMono : MonoBehaviour { }

    public static string MainScene = null;

    public static string CurrentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    private static MonoBehaviour CoroutineHelper
    {
        get
        {
            // Created on first use and kept across loads by DontDestroyOnLoad, so the coroutine
            // survives the scene changes it triggers.
            if (coroutineHelper == null)
            {
                coroutineHelper = new GameObject("_helper").AddComponent<CoroutineHelperMono>();
                MonoBehaviour.DontDestroyOnLoad (coroutineHelper.gameObject);
                coroutineHelper.gameObject.hideFlags = HideFlags.HideInHierarchy;
            }

            return coroutineHelper;
        }
    }

    public static void LoadGameScene (string name)
    {
        Debug.Log("[SceneLoader] LoadGameScene: " + name);
        GameProgress.SetLoadedLevel(name);
        CoroutineHelper.StartCoroutine (LoadGameSceneCoroutine (name));
    }

    static IEnumerator LoadGameSceneCoroutine (string name)
    {
        
        SceneManager.LoadScene ("Loading");

        // Polled once per frame; the target load starts only after no LoadingPanel is found.
        while (IPanel.Find<LoadingPanel>() != null)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.05f);

        SceneManager.LoadScene(name);

		SceneManager.LoadScene ("InGameSetup", LoadSceneMode.Additive);


    }

    public static void ReloadScene ()
    {
        // More than one loaded scene means "InGameSetup" sits on a game level, so the reload takes
        // the game path again.
        if (SceneManager.sceneCount > 1)
        {
            LoadGameScene(CurrentSceneName);
        } else
        {
            LoadScene(CurrentSceneName);
        }
    }

    public static void LoadCutsceneScene()
    {
        LoadScene("Cutscenes");
    }

    public static void LoadScene(string name)
    {
        Debug.Log("[SceneLoader] LoadScene: " + name);
        CoroutineHelper.StartCoroutine (LoadSceneCoroutine(name));
    }

    static IEnumerator LoadSceneCoroutine (string name)
    {
        SceneManager.LoadScene("Loading");

        while (IPanel.Find<LoadingPanel>() != null)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.05f);

        SceneManager.LoadScene(name);
    }
}
