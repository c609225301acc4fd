/*
 * Turns the camera each enabled frame in one of two modes. basedOnTransform blends, axis by axis,
 * between the camera's starting angles and cannonRotation's angles. basedOnLookAt turns the camera
 * toward the prediction line's endPoint.
 */
using UnityEngine;
using System;

public class CannonCameraController : MonoBehaviour, ICannonController
{
    public Cannon Cannon { get; set; }

    public Transform cannonRotation;

    private Vector3 startRotation;

    public CannonPredictionLineController line;

    public enum CannonLookType
    {
        basedOnTransform,
        basedOnLookAt
    }

    public CannonLookType cannonLookType;

    [Range(0, 1)]
    public float horizontalRotationFactor = 0.5f;

    [Range(0, 1)]
    public float verticalRotationFactor = 0.5f;

    [Range(0, 10)]
    public float slerpSpeed = 5f;

    public void CannonAwake()
    {
        // Captured in CannonAwake, which Cannon calls from Start.
        startRotation = transform.eulerAngles;
    }

    public void CannonStart()
    {
    }

    public void Update()
    {
        if (cannonLookType == CannonLookType.basedOnTransform)
        {
            Vector3 rotation = cannonRotation.eulerAngles;
            if ((rotation - startRotation).magnitude != 0)
            {
                // Example: a start y of 0, a cannon y of 40 and a factor of 0.5 give a camera y of
                // 20.
                rotation.y = Mathf.LerpAngle(startRotation.y, rotation.y, horizontalRotationFactor);
                rotation.x = Mathf.LerpAngle(startRotation.x, rotation.x, verticalRotationFactor);

                transform.eulerAngles = rotation;
            }
        }

        if (cannonLookType == CannonLookType.basedOnLookAt)
        {
            Vector3 vectorToTarget = line.endPoint - transform.position;
            Quaternion lookAtRotation = Quaternion.LookRotation(vectorToTarget);
            // The fraction per frame is slerpSpeed * deltaTime; for example, 5 * 0.02 = 0.1 closes
            // a tenth of the remaining angle each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, slerpSpeed * Time.deltaTime);

        }
    }
}
