/*
 * Loads a target scene behind an additive loading scene. LoadScene opens the loading scene and
 * starts a coroutine on a hidden persistent helper. The coroutine makes the loading scene active
 * and waits for the assistant's start step. It then unloads every other scene and loads the target
 * with activation held while reporting progress. Next it loads any extra additive scenes and waits
 * for the assistant's end step. Finally it activates the target, clears the assistant and unloads
 * the loading scene. The assistant in loaderToNotify must register before the coroutine reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Garralia
{
    public class SceneLoader
    {
        private static string loadingSceneName = "Loading";
        /// <summary>
        /// Component that hosts the load coroutine, created on first use by GetEmptyMono.
        /// </summary>
        private static EmptyMono Em;
        private static MonoBehaviour coroutineMono;
        /// <summary>
        /// Set by iSceneLoaderAssistant.Awake and cleared after each load; while null, the load
        /// runs without pausing for start or end steps and reports no progress.
        /// </summary>
        public static iSceneLoaderAssistant loaderToNotify;

        /// <summary>
        /// A static class cannot start coroutines, so this empty component exists only to run them.
        /// </summary>
        private class EmptyMono : MonoBehaviour { }

        /// <summary>
        /// Takes effect on the next LoadScene; an empty name makes LoadScene log an error and do
        /// nothing.
        /// </summary>
        public static void ChangeLoadingScene(string sceneName)
        {
            loadingSceneName = sceneName;
        }

        public static void LoadScene(string sceneToLoad, string[] additiveScenes = null)
        {
            if (string.IsNullOrEmpty(loadingSceneName))
            {
                Debug.LogError("[SceneLoader] loadingSceneName is empty. Please set a default in code, or call ChangeLoadingScene() before calling LoadScene().");
                return;
            }

            if (string.IsNullOrEmpty(sceneToLoad))
            {
                Debug.LogError("[SceneLoader] The scene to load can not be empty.");
                return;
            }

            // Loaded additively so the scenes already open stay until the coroutine unloads them.
            SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Additive);
            GetEmptyMono().StartCoroutine(LoadNewSceneAsync(sceneToLoad, additiveScenes));
        }

        private static IEnumerator LoadNewSceneAsync(string sceneToLoad, string[] additiveScenes)
        {
            // The loading scene loads at the end of the frame; its assistant registers in its Awake.
            while (!SceneManager.GetSceneByName(loadingSceneName).isLoaded) { yield return null; }
            // SetActiveScene needs a loaded scene, hence the wait above.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(loadingSceneName));

            var waiting = false;
            // One callback serves both assistant steps; if the assistant never invokes it, the
            // matching wait loop never ends.
            var callback = new Action(() => { waiting = false; });

            if (loaderToNotify != null)
            {
                waiting = true;
                loaderToNotify.LoadingSceneStarted(callback);
                while (waiting) { yield return null; }
            }

            // Collects the build index of every open scene except the loading scene.
            List<int> scenesToUnload = new List<int>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.buildIndex != SceneManager.GetSceneByName(loadingSceneName).buildIndex)
                {
                    scenesToUnload.Add(scene.buildIndex);
                }
            }

            foreach (var index in scenesToUnload)
            {
                SceneManager.UnloadScene(index);
            }

            AsyncOperation loading = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
            loading.allowSceneActivation = false;

            // While allowSceneActivation is false, Unity's progress stops at 0.9, so this loop
            // ends there.
            while (loading.progress < 0.9f)
            {
                if (loaderToNotify != null)
                {
                    // Rescales so 0.9 reads as 1; for example, progress 0.45 is reported as 0.5.
                    var realProgress = loading.progress / 0.9f;
                    loaderToNotify.LoadingUpdate(realProgress);
                }
                yield return null;
            }

            // Async loads run in order, so the held main scene would block the additive scenes
            // queued behind it: it activates first, then they fully load and activate.
            if (additiveScenes != null)
            {
                loading.allowSceneActivation = true;
                foreach (var sceneName in additiveScenes)
                {
                    AsyncOperation loadingAdditive = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                    while (!loadingAdditive.isDone)
                    {
                        // Yielding the AsyncOperation resumes the coroutine once that load
                        // completes.
                        yield return loadingAdditive;
                    }
                }
            }

            if (loaderToNotify != null)
            {
                waiting = true;
                loaderToNotify.LoadingSceneEnded(callback);
                while (waiting) { yield return null; }
            }

            // When no additive scenes were given, this is where the held target scene is released.
            loading.allowSceneActivation = true;
            // The scene can only be made active once it has finished activating.
            while (!loading.isDone) { yield return null; }
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneToLoad));

            // Cleared so that the next load uses only the assistant registered by its own loading
            // scene.
            loaderToNotify = null;

            SceneManager.UnloadScene(loadingSceneName); //Unload loading screen scene when everything is done
        }

        /// <summary>
        /// The Unity null check also treats a destroyed helper as missing, so a new one is built.
        /// </summary>
        private static EmptyMono GetEmptyMono()
        {
            if (!Em)
            {
                var go = new GameObject();
                go.name = "[Coroutine Helper]";
                // Keeps the helper alive while the coroutine unloads every other scene; without
                // this, unloading its scene would stop the load partway.
                GameObject.DontDestroyOnLoad(go);

                Em = go.AddComponent<EmptyMono>();
            }

            // StartCoroutine fails on an inactive or disabled component, so the helper is
            // re-enabled first.
            if (!Em.isActiveAndEnabled)
            {
                Em.gameObject.SetActive(true);
                Em.enabled = true;
            }

            return Em;
        }
    }
}
