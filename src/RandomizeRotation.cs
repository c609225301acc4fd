/*
 * Editor helper that gives an object a random Y rotation.
 */
using System;
using UnityEngine;

public class RandomizeRotation : MonoBehaviour
{
	[Range(0f, 180f)]
	public float yRotMax;

	[ContextMenu("ChangeYRot")]
	public void ChangeYRot()
	{
		// Keeps X and Z and picks Y in the range 0 to yRotMax, both ends included.
		base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, UnityEngine.Random.Range(0f, this.yRotMax), base.transform.eulerAngles.z);
	}
}
