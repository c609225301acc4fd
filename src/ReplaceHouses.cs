using UnityEngine;

public class ReplaceHouses : MonoBehaviour
{
    public Transform LowPolyHouse;

	/// <summary>
	/// Run from the component's context menu in the editor.
	/// </summary>
	[ContextMenu("ReplaceHouses")]
	public void Replace()
	{
		// The children are listed first, as each is removed while the copies go under the same parent.
		Transform[] children = new Transform[transform.childCount];
		for (int i = 0; i < children.Length; i++)
		{
			children[i] = transform.GetChild(i);
		}
		foreach (Transform child in children)
		{
			Transform house = (Transform)Instantiate(LowPolyHouse, child.position, child.rotation);
			house.SetParent(child.parent, true);
			house.localScale = child.localScale;
			DestroyImmediate(child.gameObject);
		}
	}
}
