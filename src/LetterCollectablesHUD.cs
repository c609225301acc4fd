/*
 * Shows the collectable letters for the selected level in the HUD and animates them as they are
 * gained or lost. Start activates only the child of namesContainer that matches the selected
 * level, then shows each of its letters according to saved progress. Unless customCollect is set,
 * collection events reveal a letter by its value with a bounce and fade-in. LoseAllLetters shakes
 * each visible letter and drops it with staggered delays. Start must run before CollectLetter,
 * since it fills letters and currentLetters.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LetterCollectablesHUD : MonoBehaviour
{
    public Transform namesContainer;
    /// <summary>
    /// Child of namesContainer for the selected level; its children are the letters in index order.
    /// </summary>
    protected Transform currentLetters;
    protected Transform[] letters;
    protected string collectablesType;

    [Tooltip("Set to true to not make this script automatically fill the letters when they're collected")]
    public bool customCollect = false;
    public bool animateCollectedLetters = true;
    public bool enableAlreadyCollected = true;

    public int LettersCount
    {
        get
        {
            return currentLetters.childCount;
        }
    }
    protected virtual void Awake()
    {
        if (!customCollect)
            PlayerCollectable.Collected += PlayerCollectableCollected;
    }

    protected virtual void OnDestroy()
    {
        PlayerCollectable.Collected -= PlayerCollectableCollected;
    }

    protected virtual void Start()
    {
        for (int i = 0; i < namesContainer.childCount; i++)
        {
            // Child index i stands for the level whose LevelValue equals i.
            bool enable = GameLevel.Selected.LevelValue == i;

            // Locate current letter object
            namesContainer.GetChild(i).gameObject.SetActive(enable);
            if (enable)
                currentLetters = namesContainer.GetChild(i);
        }

        collectablesType = "CF_LettersCollectables_" + GameLevel.Selected.Level.ToString();

        // Enable only collected letters
        letters = new Transform[currentLetters.childCount];
        for(int i=0; i<currentLetters.childCount; i++)
        {
            letters[i] = currentLetters.GetChild(i);
            if (enableAlreadyCollected)
                currentLetters.GetChild(i).gameObject.SetActive(GameLevelProgress.HasCollected(collectablesType, i));
            else
                currentLetters.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void PlayerCollectableCollected(PlayerCollectable collectable)
    {
        // Any collectable whose type is not None counts as a letter, and its value is used as the
        // letter index.
        if (collectable.collectableType != CF_CollectableTypes.None)
        {
            CollectLetter(collectable.collectableValue);
        }
    }

    public virtual void CollectLetter(int index)
    {
        Transform letterTransform = letters[index];
        // Letters that are already visible are ignored, so a repeated collection does not replay
        // the animation.
        if(letterTransform.gameObject.activeSelf)
        {
            return;
        }

        letterTransform.SetAsLastSibling();
        letterTransform.gameObject.SetActive(true);

        if (animateCollectedLetters)
            StartCoroutine(TweenLetterCollected(letterTransform));
    }

    private IEnumerator TweenLetterCollected(Transform t)
    {
        // Starts at double size and transparent, then bounces to unit scale over 0.75 s while the
        // alpha rises over the first 0.15 real seconds. The sound plays 0.05 s after that.
        t.localScale = Vector3.one * 2f;

        Image img = t.GetComponent<Image>();
        img.color = new Color(1f, 1f, 1f, 0);

        iTween.ScaleTo(t.gameObject, iTween.Hash("time", 0.75f, "scale", Vector3.one, "easetype", iTween.EaseType.easeOutBounce, "ignoretimescale", true, "islocal", true));

        float startTime = Time.realtimeSinceStartup;
        Color startColor = img.color;
        Color endColor = new Color(1f, 1f, 1f, 1);
        while (Time.realtimeSinceStartup - startTime < 0.15f)
        {
            float p = (Time.realtimeSinceStartup - startTime) / 0.15f;
            img.color = Color.Lerp(startColor, endColor, p);

            yield return null;
        }

        img.color = endColor;
        yield return new WaitForSeconds(0.05f);


        AudioManager.PlaySFX(Clips.SFX.InteractableCollectable, 1f);
        yield return null;
    }

    public void LoseAllLetters()
    {
        // Starting at -1 staggers the falls. The first visible letter gets a -0.25 s delay and
        // waits 1.0 s in total, the next 1.25 s, then 1.5 s.
        int i = -1;
        foreach (Transform letterTransform in letters)
        {
            if (letterTransform.gameObject.activeSelf)
            {
                StartCoroutine(TweenLetterLost(letterTransform, i++ * 0.25f));
            }
        }
    }

    private IEnumerator TweenLetterLost(Transform t, float fallDelay)
    {
        iTween.ShakePosition(t.gameObject, Vector3.one * 5f, 1.25f);

        yield return new WaitForSeconds(1.25f + fallDelay);
        // Drops 400 local units over one second while spinning at a random 70 to 110 degrees per
        // second in a random direction. Only the last 0.25 s fades to transparent black; at 0.875
        // s, for example, the fade is halfway.
        iTween.MoveTo(t.gameObject, iTween.Hash("time", 1f, "position", t.localPosition - new Vector3(0, 400f, 0), "easetype", iTween.EaseType.easeInBack, "ignoretimescale", true, "islocal", true));

        Image img = t.GetComponent<Image>();

        float startTime = Time.realtimeSinceStartup;
        Color startColor = img.color;
        Color endColor = new Color(0, 0, 0, 0);
        
        float rotDirection = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1f : -1f;
        float rotSpeed = UnityEngine.Random.Range(70f, 110f);
        while (Time.realtimeSinceStartup - startTime <= 1f)
        {
            if (Time.realtimeSinceStartup - startTime >= 0.75f)
            {
                float p = (Time.realtimeSinceStartup - startTime - 0.75f) / 0.25f;
                img.color = Color.Lerp(startColor, endColor, p);
            }

            t.transform.Rotate(Vector3.forward, rotSpeed * rotDirection * Time.deltaTime);
            yield return null;
        }

        img.color = endColor;
        yield return null;
    }
}
