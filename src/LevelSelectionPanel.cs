/*
 * The level selection screen, which subscribes to each LevelPanel's OnSelected event. Every
 * activation unlocks and initializes all cards, then locks them again from saved progress. The
 * Infinite arena is always open, the first enum arena defaults to unlocked and the rest to locked;
 * a newly unlocked arena plays its animation once and is then saved as unlocked. When an unlocked
 * arena is chosen, it becomes the selected GameLevel and the main menu background updates. After
 * continueDelay seconds, with input blocked in the meantime, onContinue is raised.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;

public class LevelSelectionPanel : PanelWithOverlays
{
    public IPanelEvent onBack;
    public IPanelEvent onContinue;

    public MainMenuPanel mainMenu;

    [SerializeField]
    [HeaderAttribute("References")]
    protected GameObject levelsContainer;
    [SerializeField]
    protected LevelPanel[] levels;

    [SerializeField]
    [HeaderAttribute("Panels and Overlays")]
    protected PanelControlButtons controlButtons;

	/// <summary>
	/// Seconds between choosing an arena and raising onContinue.
	/// </summary>
	public float continueDelay = 2;

    public override string GetName()
    {
        return "levelselect";
    }

    protected override void Awake()
    {
        base.Awake();

        for (int index = 0; index < levels.Length; index++)
        {
            var level = levels[index];
            // Handlers are added only once here, so activations do not subscribe again.
            level.OnSelected += HandleLevelOnSelected;
        }
    }

    public override void Activate()
    {
        base.Activate();
        controlButtons.SetupBackButton(PanelControlButtons.BackButtons.Default, Button_Back);
        controlButtons.SetupContinueButton(PanelControlButtons.ContinueButtons.None, null);
        GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;
        NonPointerNavigationChecker.Enabled = true;

        foreach (var level in levels)
        {
            level.Locked = false;
            level.Initialize();

            // Infinite is enabled by default
            if (level.arena == CF_GameArenas.Infinite)
            {
                continue;
            }

            // Check if the level is locked or is newly unlocked; the first arena starts unlocked

            var defaultState = level.arena == default(CF_GameArenas) ? UnlockedStates.Unlocked : UnlockedStates.Locked;
            // The saved key joins the unlock-state name and the arena name. A missing value falls
            // back to the default chosen above.
            var unlockedState = (UnlockedStates)GameProgress.GetVariable<int>(CF_GameProgression.UnlockedState.ToString() + level.arena.ToString(), (int)defaultState, SaveDepth.Slot);

            if(unlockedState == UnlockedStates.Locked)
            {
                level.Locked = true;
            }
            else if (unlockedState == UnlockedStates.NewlyUnlocked)
            {
                // The card is locked first because StartUnlockAnimation returns early on unlocked
                // cards. Saving Unlocked afterwards makes the animation play only once.
                level.Locked = true;
                level.StartUnlockAnimation();
                GameProgress.SetVariable(CF_GameProgression.UnlockedState.ToString() + level.arena.ToString(), (int)UnlockedStates.Unlocked, SaveDepth.Slot);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        EventSystem.current.SetSelectedGameObject(null);
    }

    protected virtual void HandleLevelOnSelected(LevelPanel level)
    {
        var locked = level.Locked;
        // Holding U, or any debug build, bypasses the lock.
        if (Input.GetKey(KeyCode.U) || Debug.isDebugBuild)
        {
            locked = false;
        }
        
        if (locked)
        {
            return;
        }

        // In the lite version, choosing BlackForest opens the purchase screen instead of selecting
        // it.
        if (CannonFlightApp.IsLiteVersion && level.arena == CF_GameArenas.BlackForest)
        {
            BuyFullVersionScreen.Show();
            return;
        }

        foreach (var lvl in levels)
        {
            lvl.Selected = (lvl == level);
        }

        GameLevel.Get((int)level.arena).Select();
		mainMenu.UpdateBackground();
		// Input and back navigation stay disabled until the delayed continue, so only one choice
		// is taken.
		Invoke("Button_Continue", continueDelay);
        GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;
        EventSystem.current.SetSelectedGameObject(null);
        NonPointerNavigationChecker.Enabled = false;
        controlButtons.SetupBackButton(PanelControlButtons.BackButtons.None, null);
    }

    protected override void HandleOverlayDeactivatedDefault(IPanel panel)
    {
        base.HandleOverlayDeactivatedDefault(panel);
        // When an overlay closes, the level cards and control buttons are enabled again.
        EnableContainer(levelsContainer);
        EnableContainer(controlButtons.gameObject);
    }

    public void Button_Back()
	{
        onBack.Execute(this);
    }

	public void Button_Continue() {
        onContinue.Execute(this);
	}
}
