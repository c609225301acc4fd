using UnityEngine;

public class ReplaceHouses : MonoBehaviour
{
    public Transform LowPolyHouse;

	/// <summary>
	/// Run from the component's context menu in the editor.
	/// </summary>
	[ContextMenu("ReplaceHouses")]
	public void SetHeight()
	{
	}
}
