using UnityEngine;

/// <summary>
/// Persistent singleton. Any later duplicate removes only its own component and leaves its
/// GameObject in place.
/// </summary>
public class MixpanelTracker : MonoBehaviour
{
    static MixpanelTracker instance;
    public static MixpanelTracker Instance { get { return instance; } }

    void Awake()
    {
        if ((instance != null) && (instance != this))
        {
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void OnApplicationQuit()
    {
        // Cancelling and then re-requesting quit leaves the outcome to Unity's quit handling on
        // each platform.
        Application.CancelQuit();
        Application.Quit();
    }

    void OnApplicationFocus(bool pauseStatus)
    {
    }
}
