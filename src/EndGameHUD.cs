/*
 * End-of-game buttons either reload the current scene or load the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGameHUD : MonoBehaviour
{
    public Player Player;

    public void ReloadLevel()
    {
        SceneLoader.ReloadScene();
    }

    public void GotoMenu()
    {
		SceneLoader.LoadScene(SceneLoader.MainScene);
    }
}
