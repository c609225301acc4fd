/*
 * A selectable, lockable card for one character on the selection screen. Initialize runs once: it
 * asks the attached CharacterInGUI to build the model, records each renderer's original shared
 * materials, and spawns one stats row per stat enum value. Locking swaps every recorded renderer
 * to a single locked material, and unlocking restores the recorded arrays. Selection switches
 * between the selected and standing idle animations. Clicks are forwarded to the owning
 * CharacterSelectionPanel, which decides whether to accept them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CharacterPanel : SelectableLockablePanel
{
    public CharacterSelectionPanel characterSelectionPanel { get; set; }

	[HeaderAttribute("Character")]
	public CF_Characters characterType = CF_Characters.Cannonball;
    public Text nameText;
    public Material characterLockedMaterial;

    [HeaderAttribute("Character Stats")]
    public CharacterStats charStatsPrefab;
    public Transform charStatsContainer;

    protected bool initialized;
    protected CharacterInGUI charInGUI;
    protected Dictionary<Renderer, Material[]> characterRendererOriginalMaterials;

    protected virtual void Awake()
    {
        // The prefab serves only as a template; each copy is set active again after it is
        // instantiated.
        charStatsPrefab.gameObject.SetActive(false);
    }

    protected virtual void OnEnable()
    {
        // Replays the current lock and selection state so the materials and animation match it
        // each time the panel becomes active.
        HandleLockedUpdated(Locked, Locked);
        HandleSelectedUpdated(Selected, Selected);
    }

    public virtual void Initialize()
    {
        // This guard stops repeated calls from the selection panel from rebuilding the model or
        // duplicating the stats rows.
        if(initialized) { return; }
        initialized = true;
        InitializePlayerModel();
        InitializeCharacterStats();
    }

    protected virtual void InitializePlayerModel()
    {
        charInGUI = GetComponent<CharacterInGUI>();
        charInGUI.SetupCharacter(characterType);

        characterRendererOriginalMaterials = new Dictionary<Renderer, Material[]>();
        // includeInactive also captures renderers in disabled children, so unlocking restores
        // those too.
        var characterRenderers = charInGUI.PlayerRoot.GetComponentsInChildren<Renderer>(includeInactive: true);
        foreach(var renderer in characterRenderers)
        {
            characterRendererOriginalMaterials.Add(renderer, renderer.sharedMaterials);
        }
    }

    protected virtual void InitializeCharacterStats()
    {
        var statTypes = Enum.GetValues(typeof(PlayerSettings.CharacterStats));
        foreach(PlayerSettings.CharacterStats statType in statTypes)
        {
            var charStats = Instantiate(charStatsPrefab);
            charStats.transform.SetParent(charStatsContainer);
            charStats.transform.localPosition = Vector3.zero;
            charStats.transform.localEulerAngles = Vector3.zero;
            charStats.transform.localScale = Vector3.one;
            charStats.gameObject.SetActive(true);

            var statValue = charInGUI.player.Settings.GetStats(statType);
            charStats.Initialize(statType, statValue);
        }
    }

	public override void HandleLocked ()
	{
        base.HandleLocked();
        UpdateCharacterMaterials(true);
	}

	public override void HandleUnlocked ()
	{
        base.HandleUnlocked();
        UpdateCharacterMaterials(false);
	}

    protected virtual void UpdateCharacterMaterials(bool locked)
    {
        // The dictionary stays null until InitializePlayerModel has run, so lock changes made
        // before that are ignored.
        if (characterRendererOriginalMaterials == null) { return; }
        foreach (var rendererPair in characterRendererOriginalMaterials)
        {
            // A locked renderer gets a one-element array, so every submesh shows
            // characterLockedMaterial. The original arrays stay in the dictionary for restoring.
            rendererPair.Key.sharedMaterials = 
                locked ? new Material[] { characterLockedMaterial } : rendererPair.Value;
        }
    }

	public override void HandleSelected ()
	{
        base.HandleSelected();

        // Skipped while inactive because a coroutine cannot start on an inactive object; OnEnable
        // replays the state later.
        if (!gameObject.activeInHierarchy) { return; }
        PlayAnimation(CF_CharacterAnimations.IdleSelected);
	}

	public override void HandleDeselected ()
	{
        base.HandleDeselected();

        if (!gameObject.activeInHierarchy) { return; }
        PlayAnimation(CF_CharacterAnimations.IdleStand);
	}

    protected virtual void PlayAnimation(CF_CharacterAnimations animation)
    {
        if (charInGUI)
        {
            charInGUI.PlayCharacterAnimation(animation);
        }
    }

    public void Button_Select()
    {
		characterSelectionPanel.HandlePanelClicked(this);
    }

    public override void StartUnlockAnimation()
	{
        if (!Locked) { return; }
		// These are the two callbacks for RunUnlockAnimation. The first restores the original
		// materials and plays the selected idle; the second returns to the standing idle.
		StartCoroutine(RunUnlockAnimation(
            () =>
            {
                UpdateCharacterMaterials(false);
                PlayAnimation(CF_CharacterAnimations.IdleSelected);
            },
            () =>
            {
                PlayAnimation(CF_CharacterAnimations.IdleStand);
            }));
	}
}
