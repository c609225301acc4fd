using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Declares a runtime load hook whose Init method does nothing.
/// </summary>
public class CursorController : MonoBehaviour {

	[RuntimeInitializeOnLoadMethod]
	static void Init()
	{
	}
}
