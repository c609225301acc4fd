using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	[ContextMenu("Count Score")]
	void CountScore(){
		int score = 0;

		// Counts only players whose own object is active; an inactive parent does not exclude a
		// pickup.
		PlayerPickup[] players = FindObjectsOfType<PlayerPickup>();
		foreach (PlayerPickup player in players){
			if (player.gameObject.activeSelf){
				score += player.score;
			}
		}

		Debug.LogError("TOTALSCORE:" + score);
	}
}
