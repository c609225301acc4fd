using UnityEngine;

/// <summary>
/// No needs if compilation target platform is mobile.
/// </summary>
public class IfMobileDisable : MonoBehaviour {

    /// <summary>
    /// Awake runs before the first frame, so the object never appears on load.
    /// </summary>
    private void Awake() {
        if (Application.isMobilePlatform)
            gameObject.SetActive (false);
    }
}
