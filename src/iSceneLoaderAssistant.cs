/*
 * Base for loading-scene assistants; each one registers itself with SceneLoader in Awake,
 * replacing any earlier assistant.
 */
using UnityEngine;

public abstract class iSceneLoaderAssistant : MonoBehaviour {

	void Awake(){
		Garralia.SceneLoader.loaderToNotify = this;
	}

    /// <summary>
    /// Implementations must invoke callback, or SceneLoader waits indefinitely.
    /// </summary>
    public abstract void LoadingSceneStarted (System.Action callback);
	public abstract void LoadingUpdate (float progress);
	public abstract void LoadingSceneEnded (System.Action callback);
}
