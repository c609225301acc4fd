/*
 * An editor tool that drops every descendant onto the ground layer by casting a ray down from 500
 * units above it. A descendant with no ground beneath it is destroyed.
 */
using UnityEngine;

public class SetOnHeight : MonoBehaviour {

	public LayerMask groundLayer;

	[ContextMenu("SetHeightOfAllItems")]
	public void SetHeight()
	{
		Transform[] allTransforms;
		allTransforms = this.GetComponentsInChildren<Transform>();
		Debug.Log("Number of transforms:"+allTransforms.Length);
		foreach(Transform child in allTransforms)
		{
			// A child destroyed with its parent below is skipped.
			if(child==this.transform || child==null)
				continue;
			
			RaycastHit hit;
			// The 1000 unit ray reaches 500 units below the child's position.
			if (Physics.Raycast(child.position + Vector3.up *500, -Vector3.up, out hit,1000,groundLayer.value)) {
				child.position=hit.point;
			}else{
				DestroyImmediate(child.gameObject);
			}
			
		} 
	}

}
