/*
 * Tracks the average frame time over the last 25 frames and can lower quality until it meets a
 * target. On request it runs registered actions in descending priority until the target is met.
 * InitializeFrameRateManager creates the host, an optional on-screen counter, and resets all
 * state. Callers then register actions and call AnalyseFrameRate, which starts the Analyse
 * coroutine; AnalysisDone reports when that coroutine stops. Update writes into the frame-time
 * buffer each frame, and Analyse reads its average.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class QualityFramerateManager : MonoBehaviour
{
    private static QualityFramerateManager framerateManager = null;
    /// <summary>
    /// Next slot to write in pastIterations, wrapping after 25.
    /// </summary>
    private static int currentArraySpot = 0;
    private static float[] pastIterations = new float[25];
    private static Canvas debugCounterCanvas = null;
    private static Text debugTextField = null;
    private static bool debugCounter = false;
    private static List<PriorityMethod> methodsToOptimize = new List<PriorityMethod>();
    /// <summary>
    /// Priority level applied last; int.MaxValue before any step, so the first step picks the
    /// highest priority.
    /// </summary>
    private static int currentPriority = int.MaxValue;
    private static bool analysisDone = true;
    
    /// <summary>
    /// Must run before AnalyseFrameRate, which uses the host object created here.
    /// </summary>
    public static void InitializeFrameRateManager(bool showDebugCounter = false)
    {
        if (framerateManager == null)
        {
            var mgo = new GameObject("[QualityFrameRate]");
            // The host is not marked DontDestroyOnLoad, so it goes away with its scene.
            framerateManager = mgo.AddComponent<QualityFramerateManager>();
        }

        debugCounter = showDebugCounter;

        if (showDebugCounter && debugCounterCanvas == null)
        {
            debugCounterCanvas = new GameObject("Canvas").AddComponent<Canvas>();
            // Parented under the host so the counter is destroyed along with it.
            debugCounterCanvas.transform.parent = framerateManager.transform;
            debugCounterCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

            GameObject textCounter = new GameObject("Textfield");
            debugTextField = textCounter.AddComponent<Text>();
            debugTextField.rectTransform.sizeDelta = new Vector2(1000, 1000);
            // Top-left pivot anchored 2.5% in from the top-left corner.
            debugTextField.rectTransform.pivot = new Vector2(0, 1);
            debugTextField.rectTransform.anchorMin = new Vector2(0.025f, 0.975f);
            debugTextField.rectTransform.anchorMax = new Vector2(0.025f, 0.975f);
            debugTextField.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            debugTextField.fontStyle = FontStyle.Bold;
            // For example, a screen 1080 pixels high gives size 36.
            debugTextField.fontSize = Screen.height / 30;
            debugTextField.color = Color.red;
            debugTextField.transform.SetParent(debugCounterCanvas.transform, false);
        }
        else if (!showDebugCounter && debugCounterCanvas != null)
        {
            Destroy(debugCounterCanvas);
        }

        currentArraySpot = 0;
        // The new buffer is all zeros, and Start does not run again, so the average reads low
        // until 25 frames have been written.
        pastIterations = new float[25];
        // Clears registered actions, so registration must come after initialization.
        methodsToOptimize = new List<PriorityMethod>();
        currentPriority = int.MaxValue;
        analysisDone = true;
    }

    public static bool AnalysisDone()
    {
        return analysisDone;
    }

    /// <summary>
    /// Duplicates are kept; every action with the same priority runs in the same step.
    /// </summary>
    public static void AddFrameImprovingMethod(int priority, Action method)
    {
        methodsToOptimize.Add(new PriorityMethod(priority, method));
    }

    public static void AnalyseFrameRate(int desiredFrameRate)
    {
        if (desiredFrameRate <= 0)
        {
            Debug.LogError("[QualityFrameRate] Unexpected frame rate value.");
            return;
        }

        analysisDone = false;
        framerateManager.StartCoroutine(Analyse(desiredFrameRate));
    }

    /// <summary>
    /// The static fields still hold the destroyed host, but the Unity null check in initialization
    /// treats it as missing.
    /// </summary>
    public static void DestroyManager()
    {
        if (framerateManager != null)
        {
            Destroy(framerateManager.gameObject);
        }
        else
        {
            Debug.LogError("[QualityFrameRate] No manager to destroy.");
        }
    }

    static IEnumerator Analyse(int desiredFrameRate)
    {
        Debug.Log("[QualityFrameRate] Optimization started.");

        // For example, 60 fps gives about 16.67 ms.
        float desiredFrameTime = 1000f / desiredFrameRate;

        //Wait until current FPS is shown propperly. Then proceed
        yield return new WaitForSeconds(((desiredFrameTime / 1000f) * (desiredFrameRate + 5)));

        float averageFrameTime = GetAverageFrametimeMillisec();
        while (averageFrameTime > desiredFrameTime)
        {
            // Each step runs only actions below the previous priority, so the loop ends when the
            // target is met or no actions remain.
            if (!ExecuteNextPriorityMethods())
            {
                Debug.Log("[QualityFrameRate] Optimization stopped, no more methods. Framerate undesirable.");
                analysisDone = true;
                yield break;
            }

            //Wait until a few frames have been calculated
            yield return new WaitForSeconds((desiredFrameTime / 1000f) * (desiredFrameRate + 1));

            averageFrameTime = GetAverageFrametimeMillisec();
            // Reports the priority level just applied.
            Debug.Log("[QualityFrameRate] Optimizing with priority: " + currentPriority);
        }

        Debug.Log("[QualityFrameRate] Optimization stopped. Framerate OK.");
        analysisDone = true;
        yield return null;
    }

    void Start()
    {
        // Seeds every slot with the first frame's delta so the early average is not pulled down by
        // zeros.
        for (int i = 0; i < pastIterations.Length; i++)
        {
            pastIterations[i] = Time.deltaTime;
        }
    }

    void Update()
    {
        pastIterations[currentArraySpot] = Time.deltaTime;
        currentArraySpot++;
        if (currentArraySpot >= pastIterations.Length)
        {
            currentArraySpot = 0;
        }

        if (debugCounter)
        {
            float average = GetAverageFrametimeMillisec();
            // For example, an average of 20 ms shows "20.00 ms/frame" and "50 FPS".
            debugTextField.text = average.ToString("##0.00") + " ms/frame\n" + (1f / ((average / 1000f))).ToString("###") + " FPS";
        }
    }

    /// <summary>
    /// Averages the 25 stored deltas, which are in seconds, and converts the result to
    /// milliseconds.
    /// </summary>
    private static float GetAverageFrametimeMillisec()
    {
        float average = 0;
        for (int i = 0; i < pastIterations.Length; i++)
        {
            average += pastIterations[i];
        }
        average /= pastIterations.Length;
        return (average * 1000f);
    }

    /// <summary>
    /// Picks the largest priority strictly below currentPriority and runs every action at it. For
    /// priorities 5, 3, 3 and 1, successive calls run 5, then both 3s, then 1, then return false. A
    /// priority of int.MinValue matches the sentinel and never runs.
    /// </summary>
    private static bool ExecuteNextPriorityMethods()
    {
        int highestPriority = int.MinValue;
        for (int i = 0; i < methodsToOptimize.Count; i++)
        {
            if (currentPriority > methodsToOptimize[i].priority && methodsToOptimize[i].priority > highestPriority)
            {
                highestPriority = methodsToOptimize[i].priority;
            }
        }

        bool executed = false;
        if (highestPriority != int.MinValue)
        {
            currentPriority = highestPriority;
            for (int i = 0; i < methodsToOptimize.Count; i++)
            {
                if (methodsToOptimize[i].priority == currentPriority)
                {
                    executed = true;
                    methodsToOptimize[i].method();
                }
            }
        }
        return executed;
    }
}
