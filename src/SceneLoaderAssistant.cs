/*
 * Minimal loading-scene assistant that releases SceneLoader immediately and logs progress.
 */
using UnityEngine;

public class SceneLoaderAssistant : iSceneLoaderAssistant {
	void Start () {
	
	}
	
	void Update () {
	
	}

    public override void LoadingSceneStarted(System.Action callback)
    {
        // Calling back at once clears the wait flag before SceneLoader's wait loop checks it, so
        // no frame is spent waiting.
        callback();
    }

	public override void LoadingUpdate(float progress) {
		// For example, 0.5 is logged as 50%.
		Debug.Log("LOADING IS NOW AT " + progress * 100f + "%");
	}

    public override void LoadingSceneEnded(System.Action callback)
    {
        callback();
    }
}
