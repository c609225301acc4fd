/*
 * Editor helper that turns this object toward a target through a context-menu command and draws a
 * gizmo line to it.
 */
using UnityEngine;


public class DebugCameraLookAt : MonoBehaviour 
{
	public Transform lookAt;
	public Color color;
	
	void Awake () 
	{
	}

	[ContextMenu("Update lookAt")]
	public void UpdateLookAt()
	{
		transform.LookAt(lookAt);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = color;
		if (lookAt == null)
			return;
		Gizmos.DrawLine(transform.position, lookAt.position);
	}
}
