/*
 * Moves a SwayCamera through the positions array, holding each one for time seconds and raising
 * SwitchedToCamera with its index. Enabling the object starts the cycle. When loop is false, the
 * end of a pass deactivates the object and raises OverviewSequenceFinished.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelOverviewManager : MonoBehaviour
{
    public static LevelOverviewManager instance { get; private set; }

    public Transform[] positions;

    public float time;
    public SwayCamera swayCamera;

    public event Action OverviewSequenceFinished;
    public event Action<int> SwitchedToCamera;

    public bool loop = true;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        StartSequence();
    }

    private void OnDisable()
    {
        StopSequence();
        // Runs after StopSequence, so subscribers receive the finished event before they are
        // cleared.
        ResetEvents();
    }

    public void ResetEvents()
    {
        OverviewSequenceFinished = null;
        SwitchedToCamera = null;
    }

    public void StartSequence()
    {
        StartCoroutine(Sequence());
    }

    IEnumerator Sequence()
    {
        while (true)
        {
            for (int i = 0; i < positions.Length; ++i)
            {
                swayCamera.ChangePosition(positions[i]);

                if (SwitchedToCamera != null)
                    SwitchedToCamera(i);

                // With three positions and time 2, one pass shows indices 0, 1 and 2 over about
                // six seconds.
                yield return new WaitForSeconds(time);
            }

            if (!loop)
            {
                StopSequence();
            }
        }
    }

    public void StopSequence()
    {
        StopCoroutine(Sequence());

        // Unity stops a behaviour's coroutines when its GameObject is deactivated, so this line is
        // what ends the loop.
        gameObject.SetActive(false);

        if (OverviewSequenceFinished != null)
            OverviewSequenceFinished();
    }
}
