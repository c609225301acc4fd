/*
 * Component that exposes a Player reference in the Inspector, with no behavior.
 */
using UnityEngine;

public class PlayerDebug : MonoBehaviour {

	public Player player;
	
}
