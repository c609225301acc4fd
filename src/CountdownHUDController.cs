/*
 * Plays a three-step countdown each time the object is enabled, then returns Time.timeScale to 1
 * and ends the level's pause. One coroutine starts the numbers half a real second apart. Each
 * number runs its own coroutine that grows it and then fades it through a value tween, and that
 * tween's update message names one of the per-index alpha setters. All waits use real time, so
 * they keep running while the time scale is low or zero.
 */
using UnityEngine;
using System.Collections;

public class CountdownHUDController : MonoBehaviour
{
    [System.Serializable]
    public class Number
    {
        public CanvasGroup numberCanvasGroup;
        public GameObject numberGameobject;
    }

    /// <summary>
    /// Entries 0, 1 and 2 are animated in that order, each tied to its own _NAlpha setter, so at
    /// least three are required.
    /// </summary>
    public Number[] numbers;

    private void OnEnable()
    {
        StartCoroutine(CountDownAnimation());
    }

    private IEnumerator CountDownAnimation()
    {
        
        // Resets every number to opaque, unit scale and hidden, so enabling again replays from a
        // clean state.
        foreach(Number number in numbers)
        {
            number.numberCanvasGroup.alpha = 1;
            number.numberGameobject.transform.localScale = Vector3.one;
            number.numberGameobject.SetActive(false);
        }
        StartCoroutine(NumberAnimation("_0Alpha", numbers[0].numberGameobject));

        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 0.5f)
        {
            yield return null;
        }

        StartCoroutine(NumberAnimation("_1Alpha", numbers[1].numberGameobject));
        
        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 0.5f)
        {
            yield return null;
        }

        StartCoroutine(NumberAnimation("_2Alpha", numbers[2].numberGameobject));

        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 0.5f)
        {
            yield return null;
        }

        // Ramps Time.timeScale from its current value to 1 over 0.5 real seconds through
        // UpdateTimescale. The numbers start at 0, 0.5 and 1.0 s, this ramp at 1.5 s, and the
        // pause is lifted at 2.5 s.
        iTween.ValueTo(gameObject, iTween.Hash("from", Time.timeScale, "to", 1f, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateTimescale", "ignoretimescale", true));

        startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 1f)
        {
            yield return null;
        }

        GameLevelManager.Instance.DisablePause();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The method name in alphaCallback chooses which _NAlpha callback fades this number.
    /// </summary>
    private IEnumerator NumberAnimation(string alphaCallback, GameObject numberGameobject)
    {
        numberGameobject.SetActive(true);
        // Grows from zero to 1.5x over one second; after 0.75 s the alpha fades from 1 to 0 over
        // 0.25 s, so both finish together.
        numberGameobject.transform.localScale = Vector3.zero;
        iTween.ScaleTo(numberGameobject, iTween.Hash("scale", Vector3.one * 1.5f, "time", 1f, "easetype", iTween.EaseType.easeInQuad, "ignoretimescale", true));

        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 0.75f)
        {
            yield return null;
        }

        // Targets this HUD's own gameObject, so each value reaches the method named by
        // alphaCallback on this component.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.25f, "easetype", iTween.EaseType.easeOutQuad, "onupdate", alphaCallback, "ignoretimescale", true));
    }

    private void _0Alpha(float a)
    {
        numbers[0].numberCanvasGroup.alpha = a;
    }

    private void _1Alpha(float a)
    {
        numbers[1].numberCanvasGroup.alpha = a;
    }

    private void _2Alpha(float a)
    {
        numbers[2].numberCanvasGroup.alpha = a;
    }

    private void UpdateTimescale(float t)
    {
        Time.timeScale = t;
    }
}
