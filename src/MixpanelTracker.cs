/*
 * Keeps one persistent instance across scene loads; on quit it cancels the first request and
 * immediately quits again.
 */
using UnityEngine;

public class MixpanelTracker : MonoBehaviour
{
    static MixpanelTracker instance;
    public static MixpanelTracker Instance { get { return instance; } }

    void Awake()
    {
        if ((instance != null) && (instance != this))
        {
            // Removes only this duplicate component, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Marks that the one cancelled quit has already happened.
    /// </summary>
    bool quitting;

    void OnApplicationQuit()
    {
        // The first quit is cancelled and requested again; that second request goes through.
        if (quitting)
            return;
        quitting = true;
        Application.CancelQuit();
        Application.Quit();
    }

    void OnApplicationFocus(bool focus)
    {
    }
}
