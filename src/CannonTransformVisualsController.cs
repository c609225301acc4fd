/*
 * Holds no behavior; Start and Update are empty.
 */
using UnityEngine;

public class CannonTransformVisualsController : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
