using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copy of CannonPredictionLineController that only contains visuals
/// </summary>
public class CannonPredictionLineVisualsController : MonoBehaviour
{

	/// <summary>
	/// Filled from outside; the mesh is rebuilt from it every frame.
	/// </summary>
	public List<Vector3> linePoints;

	public LineRenderer lineRenderer;
	public FlatLineRenderer weaponTrail;

	// Update is called once per frame
	void Update()
	{
		weaponTrail.UpdateTrail(linePoints);
	}
}
