/*
 * Pins the camera to the position and base rotation given to ChangePosition. Each frame it then
 * adds a clamped yaw and a small Perlin-noise sway. ChangePosition runs Update at once, so the new
 * pose gets its sway without waiting a frame.
 */
using UnityEngine;

public class SwayCamera : MonoBehaviour
{
    // Borrowed from the looking camera, to avoid unnecessary prefab dependancies
    [SerializeField] private Vector2 m_RotationRange;
    
    [SerializeField]
    [Tooltip("Amount (magnitude) of the sway")]
    private float m_BaseSwayAmount = 0.5f;

    [SerializeField]
    [Tooltip("Speed to move in the sway")]
    private float m_SwaySpeed = 0.5f;

    private float yAngle;
    private Quaternion m_OriginalRotation;

    private Vector3 position;
    private bool changed = false;

    public void ChangePosition(Transform newpos)
    {
        position = newpos.position;
        transform.position = position;

        m_OriginalRotation = newpos.rotation;
        transform.localRotation = newpos.rotation;

        Update();
    }

    private void Update() {
        transform.position = position;

        // Handle rotation
        yAngle = Mathf.Clamp(yAngle, -m_RotationRange.y*0.5f, m_RotationRange.y*0.5f);
        transform.localRotation = m_OriginalRotation * Quaternion.Euler(0f, yAngle, 0f);

        // Handle sway
        float h = Mathf.PerlinNoise(0, Time.time * m_SwaySpeed) - 0.5f;
        float v = Mathf.PerlinNoise(0, Time.time * m_SwaySpeed + 100) - 0.5f;
        h *= m_BaseSwayAmount;
        v *= m_BaseSwayAmount;
        // The rotation was reset above, so this offset does not build up across frames.
        transform.Rotate(h, v, 0);
    }

}
