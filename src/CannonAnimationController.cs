/*
 * Plays the cannon's firing effect. Each run spawns a copy of the particle template at
 * cannonFireParticlesPosition and sets the CannonFired animator trigger. It then waits for the
 * longest particle duration, removes the copy and calls the callback. Starting a run first stops
 * any previous one.
 */
using UnityEngine;
using System.Collections;
using System;

public class CannonAnimationController : MonoBehaviour, ICannonController
{
    public Cannon Cannon { get; set; }

    [Header("Cannon Fire")]
    public GameObject cannonFireParticles;
    public Transform cannonFireParticlesPosition;

    protected Animator animator;

    private Coroutine cannonFireCoroutine;
    private GameObject activeCannonFireParticles;

    public void CannonAwake()
    {
        animator = GetComponentInChildren<Animator>();
        // The template stays inactive; only the instantiated copies are shown.
        cannonFireParticles.SetActive(false);
    }

    public void CannonStart()
    {
    }

    public void StartCannonFireAnimation(Action finishedCallback)
    {
        StopCannonFireAnimation();
        cannonFireCoroutine = StartCoroutine(RunCannonFireAnimation(finishedCallback));
    }

    IEnumerator RunCannonFireAnimation(Action finishedCallback)
    {
        activeCannonFireParticles = Instantiate(cannonFireParticles);
        activeCannonFireParticles.transform.SetParent(cannonFireParticlesPosition, false);
        activeCannonFireParticles.transform.localPosition = Vector3.zero;
        activeCannonFireParticles.transform.localEulerAngles = Vector3.zero;
        activeCannonFireParticles.SetActive(true);

        animator.SetTrigger(Animator.StringToHash("CannonFired"));

        // With durations of 1.5 and 2.0 seconds the wait is 2.0; with no particle systems it is 0.
        float maxDuration = 0;
        ParticleSystem[] particleSystems = activeCannonFireParticles.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in particleSystems)
        {
            maxDuration = Mathf.Max(maxDuration, ps.duration);
        }

        yield return new WaitForSeconds(maxDuration);

        // Passing false leaves the animator in its fired state after a finished run.
        StopCannonFireAnimation(false);

        if (finishedCallback != null)
        {
            finishedCallback();
        }
    }

    public void StopCannonFireAnimation(bool resetAnimator = true)
    {
        // cannonFireCoroutine is never set back to null, so once any run has started, a later call
        // with resetAnimator true sets CannonReset.
        if (cannonFireCoroutine != null)
        {
            StopCoroutine(cannonFireCoroutine);

            if (resetAnimator)
            {
                animator.SetTrigger(Animator.StringToHash("CannonReset"));
            }
        }

        if (activeCannonFireParticles)
        {
            Destroy(activeCannonFireParticles);
            activeCannonFireParticles = null;
        }
    }
}
