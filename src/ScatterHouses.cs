using System;
using UnityEngine;

public class ScatterHouses : MonoBehaviour
{
	public int numberOfHouses;

	public float width;

	public float depth;

	public Transform obj;

	public float raycastHeight;

	private RaycastHit hit;

	private bool placed;

	public float minWidth;

	public float maxWidth;

	public float minHeight;

	public float maxHeight;

	public LayerMask groundLayer;

	/// <summary>
	/// Removes everything under this object but keeps the object itself. DestroyImmediate lets this
	/// run from the editor context menu outside play mode.
	/// </summary>
	[ContextMenu("Clear")]
	public void Clear()
	{
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children)
		{
			// A child destroyed with its parent above is skipped.
			if (child != null && child != transform)
			{
				UnityEngine.Object.DestroyImmediate(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Places copies of obj under this object at random points of the width x depth area around it,
	/// on the ground found below raycastHeight; a point with no ground gets no house.
	/// </summary>
	[ContextMenu("Scatter")]
	public void Scatter()
	{
		for (int i = 0; i < numberOfHouses; i++)
		{
			Vector3 point = base.transform.position + new Vector3(UnityEngine.Random.Range(-width / 2f, width / 2f), raycastHeight, UnityEngine.Random.Range(-depth / 2f, depth / 2f));
			placed = Physics.Raycast(point, Vector3.down, out hit, Mathf.Infinity, groundLayer.value);
			if (placed)
			{
				Transform house = (Transform)UnityEngine.Object.Instantiate(obj, hit.point, obj.rotation);
				house.SetParent(base.transform, true);
				// Width drives X and Y and height drives Z, as RandomizeSize scales them.
				float houseWidth = UnityEngine.Random.Range(minWidth, maxWidth);
				house.localScale = new Vector3(houseWidth, houseWidth, UnityEngine.Random.Range(minHeight, maxHeight));
			}
		}
	}
}
