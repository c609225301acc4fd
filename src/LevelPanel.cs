/*
 * A selectable, lockable card for one arena on the level select screen. Each time it is enabled it
 * reads fresh stats and shows the arena picture, the best score, time and altitude, and one star
 * per earned rank. Locking shows the unlock explanation and unlocking hides it. Selecting moves
 * input focus to any button among the selected-state objects. Button_Select only raises OnSelected
 * and leaves acceptance to the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;

public class LevelPanel : SelectableLockablePanel {

    public delegate void LevelPanelDelegate(LevelPanel level);
    public event LevelPanelDelegate OnSelected;

    [Space(8)]
	public CF_GameArenas arena;
	public Image levelImage;
    public Sprite[] levelSprites;
    public Text scoreText;
    public Text timeText;
    public Text altitudeText;

    public GameObject unlockExplantionContainer;

    public Toggle[] stars = new Toggle[3];

	public virtual void Initialize() {
        // GameLevel.Selected must be set before this is called.
        Selected = GameLevel.Selected.Level == arena;
	}

	protected virtual void OnEnable()
	{
        HandleLockedUpdated(Locked, Locked);
        HandleSelectedUpdated(Selected, Selected);

        // levelSprites is indexed by arena enum value, so it needs one sprite per arena in enum
        // order.
        levelImage.sprite = levelSprites[(int)arena];
		UpdateLevelStats();
	}

	public override void HandleLocked ()
	{
		base.HandleLocked ();

        if (unlockExplantionContainer)
        {
            unlockExplantionContainer.SetActive(true);
        }
    }

	public override void HandleUnlocked ()
	{
		base.HandleUnlocked ();

        if (unlockExplantionContainer)
        {
            unlockExplantionContainer.SetActive(false);
        }
	}

	public override void HandleSelected ()
	{
        base.HandleSelected();

        foreach(var go in activeWhenSelected)
        {
            if(go.GetComponent<Button>())
            {
                EventSystem.current.SetSelectedGameObject(go);
            }
        }
	}

	public override void HandleDeselected ()
	{
        base.HandleDeselected();
	}

	protected virtual void UpdateLevelStats() {
        
        GameLevel stats = new GameLevel((int)arena);

        var score = stats.BestScore;
		var time = stats.BestTime;
		var altitude = stats.BestAltitude;
        var rank = stats.BestRank;

        for(int index = 0; index < stars.Length; index++)
        {
            // Example: a rank of 2 turns on the first two of the three stars.
            stars[index].isOn = rank > index;
        }

        // Every stat defaults to "-"; a negative value means there is no record.
        scoreText.text = "-";
        altitudeText.text = "-";
        timeText.text = "-";

		if (score >= 0)
		{
            scoreText.text = score.ToString();
        }
		if (time >= 0)
		{
			// Example: 125 seconds gives "2:05".
			timeText.text = string.Format("{0}:{1}", Mathf.FloorToInt(time / 60f).ToString("0"), Mathf.FloorToInt(time % 60f).ToString("00"));
		}
		if (altitude >= 0)
		{
			altitudeText.text = string.Format("{0}{1}", altitude.ToString(), ScriptLocalization.Get("Meters Acronym"));
		}
	}

	public void Button_Select() {
        if (OnSelected != null)
        {
            OnSelected(this);
        }
    }

	public override void StartUnlockAnimation() {
        if (!Locked) { return; }

        if (unlockExplantionContainer)
        {
            unlockExplantionContainer.SetActive(false);
        }

        // Only the first callback is passed; it returns every locked-state visual to Normal.
        StartCoroutine(RunUnlockAnimation(() =>
        {
            foreach(var state in lockedSelectableStates)
            {
                state.UpdateState((int)SelectableTransitionStates.States.Normal);
            }
        }, null));
	}
}
