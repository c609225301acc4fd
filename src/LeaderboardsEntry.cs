/*
 * Fills one leaderboard row from a highscore. A null highscore blanks the row; otherwise
 * underscores in the name become spaces. A rank of zero or less shows as "#-", and a score of zero
 * or less shows "-" when highlighted or "0" otherwise. The text colours follow the highlighted
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsEntry : MonoBehaviour {

    public Text nameText;
    public Text rankText;
    public Text scoreText;

    [Space(8)]
    public Color unselectedColor;
    public Color selectedColor;

    public void UpdateTexts(GPHighscore highscore, bool highlighted = false)
    {
        if(highscore == null)
        {
            nameText.text = scoreText.text = rankText.text = string.Empty;
            return;
        }

        nameText.text = highscore["name"].Replace("_", " ");
        rankText.text = "#" + highscore.rank;
        scoreText.text = highscore.score.ToString();

        if(highscore.rank <= 0)
        {
            rankText.text = "#-";
        }

        if (highscore.score <= 0)
        {
            scoreText.text = highlighted ? "-" : "0";
        }

        nameText.color = scoreText.color = rankText.color = highlighted ? selectedColor : unselectedColor;
    }
}
