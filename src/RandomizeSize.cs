/*
 * Editor context-menu action that scales each active descendant randomly within the Inspector
 * ranges. Width sets x and y, and height sets z.
 */
using UnityEngine;

public class RandomizeSize : MonoBehaviour {
	[Header("Width")]
	[Range(0, 5)]
	public float minWidth;
	[Range(0, 5)]
	public float maxWidth;
	[Header("Height")]
	[Range(0, 5)]
	public float minHeight;
	[Range(0, 5)]
	public float maxHeight;

	[ContextMenu("Set Random Size of Items")]
	public void SetRandom () {
		// Returns this transform and its active descendants at every depth.
		Transform[] childs = GetComponentsInChildren<Transform>();

		foreach(Transform child in childs){
			// Skips the object itself so only its children are rescaled.
			if(child == transform){
				continue;
			}

			float width = Random.Range(minWidth, maxWidth);
			float height = Random.Range(minHeight, maxHeight);
			child.localScale = new Vector3(width, width, height);
		}
	}
}
