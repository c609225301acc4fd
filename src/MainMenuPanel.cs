using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title panel of the menu scene. On start it becomes the scene to return to, removes the loading
/// screen, loads the last profile (the first one on a first start) and the leaderboards, then opens
/// itself or the panel asked for by PreferredPanel.
/// </summary>
public class MainMenuPanel : IPanel
{
	/// <summary>
	/// Name of the panel to open instead of this one on the next start; cleared once used.
	/// </summary>
	public static string PreferredPanel;

	[SerializeField]
	private InputField nameInput;
	[SerializeField]
	private InputField emailInput;
	[SerializeField]
	private GameObject[] backgrounds;

	protected override void Start()
	{
		base.Start();

		SceneLoader.MainScene = SceneLoader.CurrentSceneName;

		LoadingPanel loading = Find<LoadingPanel>();
		if (loading)
			Destroy(loading.gameObject);

		UserProfile.Get(UserProfile.LastLoaded, true).Load();
		LeaderboardsPanel.Initialize();

		// The fields' text is read on end edit, after any filter on the field has run.
		nameInput.text = UserProfile.Current.Name;
		emailInput.text = UserProfile.Current.Email;
		nameInput.onEndEdit.AddListener(delegate { UserProfile.Current.Name = nameInput.text; });
		emailInput.onEndEdit.AddListener(delegate { UserProfile.Current.Email = emailInput.text; });

		UpdateBackground();

		IPanel preferred = string.IsNullOrEmpty(PreferredPanel) ? null : Find(PreferredPanel);
		PreferredPanel = null;

		if (preferred != null)
		{
			Deactivate();
			preferred.Activate();
		}
		else
		{
			Activate();
		}
	}

	// The shared back and continue buttons belong to the panels that set them up; the title has none.
	public override void Activate()
	{
		base.Activate();
		PanelControlButtons controlButtons = Find<PanelControlButtons>();
		controlButtons.SetupBackButton(PanelControlButtons.BackButtons.None);
		controlButtons.SetupContinueButton(PanelControlButtons.ContinueButtons.None);
	}

	/// <summary>
	/// Shows the background of the selected arena; backgrounds are indexed by arena value.
	/// </summary>
	public void UpdateBackground()
	{
		int selected = GameLevel.Selected.LevelValue;
		for (int i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].SetActive(i == selected);
		}
	}

	public void Button_Play()
	{
		Deactivate();
		Find("levelselect").Activate();
	}

	public void Button_Leaderboards()
	{
		Find<LeaderboardsPanel>().Activate();
	}
}
