/*
 * A short popup that plays a reveal sequence each time it is activated, then closes itself. The
 * coroutine fades the letters container in from transparent while scaling it from 0.8 to full
 * size, and waits for that tween to finish. It then calls CollectLetter on the HUD for each letter
 * with a pause between them, waits hideDelay seconds and deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class LettersCollectedPanel : IPanel
{
    public Transform lettersContainer;
    public LetterCollectablesHUD lettersHud;

    [Space(8)]
    public float showTweenTime = 0.5f;
    public float letterAnimationInterval = 0.5f;
    public float hideDelay = 2;

    public override void Activate()
    {
        base.Activate();
        lettersContainer.gameObject.SetActive(false);
        StartCoroutine(StartAnimation());
    }

    private IEnumerator StartAnimation()
    {
        // Show
        lettersContainer.gameObject.SetActive(true);

        // Alpha is set to zero and one frame passes before tweening, so the container never shows
        // at full opacity first.
        UpdateCanvasGroup(0);
        yield return null;

        // iTween calls UpdateCanvasGroup by name with each tweened value from 0 to 1.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "time", showTweenTime,
                "from", 0f,
                "to", 1f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "UpdateCanvasGroup"
            )
        );

        iTween.ScaleTo(
            lettersContainer.gameObject,
            iTween.Hash(
                "time", showTweenTime,
                "from", Vector3.one * 0.8f,
                "to", Vector3.one,
                "easetype", iTween.EaseType.easeOutBack
            )
        );

        yield return new WaitForSeconds(showTweenTime);

        // Reveal letters
        for (var index = 0; index < lettersHud.LettersCount; index++)
        {
            lettersHud.CollectLetter(index);

            // There is no pause after the last letter; hideDelay follows instead.
            if(index < lettersHud.LettersCount - 1)
            {
                yield return new WaitForSeconds(letterAnimationInterval);
            }
        }

        yield return new WaitForSeconds(hideDelay);
        Deactivate();
    }

    private void UpdateCanvasGroup(float value)
    {
        var cg = lettersContainer.GetComponent<CanvasGroup>();
        cg.alpha = value;
    }
}
