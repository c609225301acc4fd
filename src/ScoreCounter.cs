using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	[ContextMenu("Count Score")]
	void CountScore(){
		int score = 0;

		// Counts only pickups whose own object is active; an inactive parent does not exclude a
		// pickup.
		PlayerPickup[] pickups = FindObjectsOfType<PlayerPickup>();
		foreach (PlayerPickup pickup in pickups){
			if (pickup.gameObject.activeSelf){
				score += pickup.score;
			}
		}

		Debug.LogError("TOTALSCORE:" + score);
	}
}
