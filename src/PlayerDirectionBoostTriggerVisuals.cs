/*
 * Scrolls the direction ring material's texture offset horizontally at rotateSpeed per second.
 * Only the first instance to wake up keeps running Update.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerPickup))]
public class PlayerDirectionBoostTriggerVisuals : MonoBehaviour {
    public Material directionRing;
    public float rotateSpeed;

    /// <summary>
    /// Static and never cleared in the code shown, so it keeps pointing at the first instance.
    /// </summary>
    public static PlayerDirectionBoostTriggerVisuals theOriginal;


    void Awake() {
        if (theOriginal == null) {
            theOriginal = this;
        } else {
            // only visualise one at the same time for the player
            enabled = false;
        }
    }

    void Update() {
        directionRing.mainTextureOffset += new Vector2(rotateSpeed * Time.deltaTime, 0f);
        // Wraps the offset back below 1; e.g. 1.03 becomes 0.03.
        if (directionRing.mainTextureOffset.x > 1f) {
            directionRing.mainTextureOffset -= new Vector2(1, 0);
        }
    }
}
