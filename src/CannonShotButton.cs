/*
 * Fires the first Cannon found at full strength, either through ShootCannon or, on mobile, on the
 * first swipe gesture.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonShotButton : MonoBehaviour
{
    TouchGesturesPad gesturesPad;

    void Start()
    {
        if (Application.isMobilePlatform)
        {
            // On mobile the first child is hidden and a swipe fires instead; the handler
            // unsubscribes after one swipe, so only one shot is taken.
            transform.GetChild(0).gameObject.SetActive(false);
            gesturesPad = InputCanvas.instance.touchGesturesPad;
            gesturesPad.GestureMade += GesturesPad_GestureMade;
        }
    }

    void OnDestroy()
    {
        if (gesturesPad != null)
        {
            gesturesPad.GestureMade -= GesturesPad_GestureMade;
        }
    }

    void GesturesPad_GestureMade(TouchGesturesPad.Gesture gesture)
    {
        if (gesture.type == TouchGesturesPad.Gestures.Swipe)
        {
            gesturesPad.GestureMade -= GesturesPad_GestureMade;
            gesturesPad = null;
            ShootCannon();
        }
    }

    public void ShootCannon()
    {
        FindObjectOfType<Cannon>().FireCannon(1);
    }
}
