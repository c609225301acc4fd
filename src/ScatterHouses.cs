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
		Transform[] componentsInChildren = base.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren)
		{
			if (!(transform == base.transform))
			{
				UnityEngine.Object.DestroyImmediate(transform.gameObject);
			}
		}
	}

	[ContextMenu("Scatter")]
	public void Scatter()
	{
	}
}
