/*
 * The character selection screen, which owns a list of CharacterPanel cards. Each activation
 * clears the initialized flag and reruns InitializePanels. That method links every card back to
 * this panel, selects the card matching the profile's current character and reads each character's
 * saved unlock state; a newly unlocked character plays its unlock animation once and is then saved
 * as unlocked. A click on an unlocked card moves the selection, stores the character in the user
 * profile, blocks further input and back navigation, and loads the selected level's scene after
 * continueDelay seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelectionPanel : IPanel
{
    public IPanelEvent onBack;

    [SerializeField]
    [HeaderAttribute("Panels and Overlays")]
    protected PanelControlButtons controlButtons;

    public CharacterPanel charSelectionPanelPrefab;
    public Transform charSelectionPanelsContainer;

    public Transform characterModelsCamera;

    public List<CharacterPanel> panels;

    protected CharacterPanel currentSelectedPanel;
    protected bool initialized;
    
    /// <summary>
    /// Seconds between accepting a choice and loading the game scene.
    /// </summary>
    public float continueDelay = 2;

    public override string GetName()
    {
        return "charselect";
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        Initialize();
    }

    public override void Activate()
    {
        base.Activate();
        controlButtons.SetupBackButton(PanelControlButtons.BackButtons.Default, Button_Back);
        controlButtons.SetupContinueButton(PanelControlButtons.ContinueButtons.None, null);
        GetComponentInChildren<CanvasGroup>().blocksRaycasts = true;
        NonPointerNavigationChecker.Enabled = true;

        // The flag is reset so Initialize rereads the unlock state on every activation, not only
        // on the first call from Start.
        initialized = false;
        Initialize();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    public virtual void Initialize()
    {
        if (initialized) { return; }
        initialized = true;
        InitializePanels();
    }

    protected virtual void InitializePanels()
    {
        var currentCharacter = UserProfile.Current.Character;

        foreach (var panel in panels)
        {
            // Every card starts unlocked here and is locked again below from saved progress.
            panel.Locked = false;
            panel.characterSelectionPanel = this;
            panel.Initialize();
            panel.Selected = currentCharacter == panel.characterType;

            // Cannonball has no saved state and is always available.
            if(panel.characterType == CF_Characters.Cannonball)
            {
                panel.Locked = false;
            }
            else
            {
                // The key joins the unlock-state name and the character name. A character with no
                // saved value defaults to Locked.
                var unlockedState = (UnlockedStates)GameProgress.GetVariable<int>(CF_GameProgression.UnlockedState.ToString() + panel.characterType.ToString(), (int)UnlockedStates.Locked, SaveDepth.Slot);

                if (unlockedState == UnlockedStates.Locked)
                {
                    panel.Locked = true;
                }
                else if (unlockedState == UnlockedStates.NewlyUnlocked)
                {
                    // The card is locked first because StartUnlockAnimation returns early when it
                    // is unlocked. The state is then saved as Unlocked, so the animation plays
                    // only once.
                    panel.Locked = true;
                    panel.StartUnlockAnimation();
                    GameProgress.SetVariable(CF_GameProgression.UnlockedState.ToString() + panel.characterType.ToString(), (int)UnlockedStates.Unlocked, SaveDepth.Slot);
                }
            }

            // If no card matches the profile's character, currentSelectedPanel keeps its earlier
            // value.
            if (panel.Selected) { 
                currentSelectedPanel = panel;
            }
        }
    }

    public virtual void HandlePanelClicked(CharacterPanel panel)
    {
        var locked = panel.Locked;
        // Holding U, or running a debug build, lets locked characters be chosen too.
        if (Input.GetKey(KeyCode.U) || Debug.isDebugBuild)
        {
            locked = false;
        }

        if (locked)
        {
            return;
        }

        // currentSelectedPanel must already be set when this runs; InitializePanels sets it when a
        // card matches the profile.
        if (panel != currentSelectedPanel)
        {
            currentSelectedPanel.Selected = false;
        }

        currentSelectedPanel = panel;
        currentSelectedPanel.Selected = true;
        UserProfile.Current.Character = currentSelectedPanel.characterType;
        // Input stays blocked until the delayed Button_Continue loads the scene, so no second
        // choice can be made in between.
        Invoke("Button_Continue", continueDelay);
        GetComponentInChildren<CanvasGroup>().blocksRaycasts = false;
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        NonPointerNavigationChecker.Enabled = false;
        controlButtons.SetupBackButton(PanelControlButtons.BackButtons.None, null);
    }

    public void Button_Back()
    {
        onBack.Execute(this);
    }

    public void Button_Continue()
    {
        var level = GameLevel.Selected.Level.ToString();
        SceneLoader.LoadGameScene(level);
    }
}
