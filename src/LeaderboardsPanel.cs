/*
 * A paged leaderboard browser that lives in its own additively loaded scene and persists across
 * scene loads. Initialize loads that scene at most once; Awake keeps it alive, collects the row
 * entries and starts hidden. SetLeaderboard sets the arena and start rank, shows the loading
 * state, marks the matching level button and requests one page of scores. The callbacks ignore
 * results for an arena that is no longer current. In each result, element 0 is the player's own
 * score and the rest fill the rows in order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;
using GameUp;

public class LeaderboardsPanel : IPanel
{
    public Button[] levelButtons;
    public LeaderboardsEntry playerEntry;
    public Transform entriesContainer;

    [Space(8)]
    public Transform loadingContainer;
    public Transform errorContainer;

    [Space(8)]
    public Button nextPage;
    public Button previousPage;

    protected LeaderboardsEntry[] entries;

    protected CF_GameArenas currentLevel;
    /// <summary>
    /// -100 is a sentinel that no real start rank matches, so the first SetLeaderboard after Awake
    /// or Activate is never skipped.
    /// </summary>
    protected int currentRankIndex;

    private static bool initialized = false;

    public static void Initialize()
    {
        // The static flag stops a second load while the scene is still loading and Find cannot yet
        // see the panel.
        if (IPanel.Find<LeaderboardsPanel>() == null && !initialized)
        {
            initialized = true;
            SceneManager.LoadScene("Leaderboards", LoadSceneMode.Additive);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(transform.root.gameObject);
        currentRankIndex = -100;

        entries = entriesContainer.GetComponentsInChildren<LeaderboardsEntry>();

        nextPage.onClick.AddListener(NextPage);
        previousPage.onClick.AddListener(PreviousPage);

        Deactivate();
    }

    public override void Activate()
    {
        base.Activate();

        // SpanishArena is the fallback when no level is selected.
        var level = CF_GameArenas.SpanishArena;
        if(GameLevel.Selected != null)
        {
            level = GameLevel.Selected.Level;
        }

        currentRankIndex = -100;
        SetLeaderboard(level, 0);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void SetLeaderboard(int index)
    {
        SetLeaderboard((CF_GameArenas)index, 0);
    }

    public void NextPage()
    {
        // Example: with 10 rows, a page starting at 0 moves to 10. PreviousPage clamps the start
        // at 0.
        SetLeaderboard(currentLevel, currentRankIndex + entries.Length);
    }

    public void PreviousPage()
    {
        SetLeaderboard(currentLevel, Mathf.Max(0, currentRankIndex - entries.Length));
    }

    public void SetLeaderboard(CF_GameArenas level, int startIndex)
    {
        // Skips the request if the same arena is still loading, or if the same arena and start
        // index are already shown.
        if ((currentLevel == level && loadingContainer.gameObject.activeSelf) || (currentLevel == level && (currentRankIndex == startIndex)))
        {
            return;
        }

        entriesContainer.gameObject.SetActive(false);
        loadingContainer.gameObject.SetActive(true);
        errorContainer.gameObject.SetActive(false);

        currentLevel = level;
        currentRankIndex = startIndex;

        for(var index = 0; index < levelButtons.Length; index++)
        {
            // Button order must match the arena enum values, because button i is treated as arena
            // i.
            var isSelected = (int)level == index;
            levelButtons[index].GetComponent<SelectableTransitionStates>().UpdateState(isSelected ? (int)SelectableTransitionStates.States.Selected : (int)SelectableTransitionStates.States.Normal);
        }

        var player = new GPHighscore();
        if(UserProfile.Current != null)
        {
            player.data.Add("name", UserProfile.Current.Name);
        }
        // Shows the player's name with an empty score while the request is loading.
        playerEntry.UpdateTexts(player, true);

        GameProgress.SetLoadedLevel(currentLevel.ToString());
        GameProgress.HighscoreLevelGet(currentRankIndex, entries.Length, (start, scores) =>
        {
            if(currentLevel == level)
            {
                UpdateHighscoreEntries(start, scores);
            }
        }, (code, error) =>
        {
            if (currentLevel == level)
            {
                UpdateHighscoresError(code, error);
            }
        }, currentLevel.ToString());
    }

    private void UpdateHighscoreEntries(int start, GPHighscore[] scores)
    {
        // A negative start is treated as having no ranked page: only the player's row is updated,
        // and its rank shows as "#-".
        if (start < 0)
        { 
            scores[0].rank = -1;
            playerEntry.UpdateTexts(scores[0], true);
            return;
        }

        playerEntry.UpdateTexts(scores[0], true);

        for(var index = 0; index < entries.Length; index++)
        {
            var entry = entries[index];
            // The offset is index + 1 because element 0 is the player; rows without a score are
            // blanked.
            var score = (index + 1) < scores.Length ? scores[index + 1] : null;

            // The row whose rank matches the player's rank is highlighted and given the player's
            // name.
            var highlighted = (score != null && score.rank == scores[0].rank);
            if (highlighted)
            {
                score["name"] = scores[0]["name"];   
            }

            entry.UpdateTexts(score, highlighted);
        }

        entriesContainer.gameObject.SetActive(true);
        loadingContainer.gameObject.SetActive(false);
        errorContainer.gameObject.SetActive(false);

        // A full page (after the player's own row) suggests more may follow; a short page disables next.
        nextPage.interactable = scores.Length > entries.Length;
        previousPage.interactable = currentRankIndex > 0;
    }

    private void UpdateHighscoresError(int code, string error)
    {
        entriesContainer.gameObject.SetActive(false);
        loadingContainer.gameObject.SetActive(false);
        errorContainer.gameObject.SetActive(true);

        nextPage.interactable = false;
        // Previous stays available after an error unless the view is on the first page.
        previousPage.interactable = currentRankIndex > 0;
    }
}
