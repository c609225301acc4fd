/*
 * Caches every child collider, inactive ones included, once in Awake, then switches them all on or
 * off together; Cannon turns them off while the player is seated.
 */
using UnityEngine;

public class CannonCollisionController : MonoBehaviour, ICannonController
{
    public Cannon Cannon { get; set; }

    protected Collider[] colliders;

    protected virtual void Awake()
    {
        colliders = GetComponentsInChildren<Collider>(true);
    }

    public void CannonAwake()
    {
    }

    public void CannonStart()
    {
    }

    public void EnableColliders()
    {
        SetColliderStates(true);
    }

    public void DisableColliders()
    {
        SetColliderStates(false);
    }

    protected virtual void SetColliderStates(bool state)
    {
        foreach (Collider c in colliders)
        {
            c.enabled = state;
        }
    }
}
