using UnityEngine;

/// <summary>
/// One character's model under the player: the limbs that trails and pick-ups follow, and the
/// offset the model moves along its pivot once fired.
/// </summary>
public class PlayerCharacter : MonoBehaviour
{
	public Transform Hip;
	public Transform LeftHand;
	public Transform RightHand;
	public Transform LeftFoot;
	public Transform RightFoot;

	[Space(8)]
	[Tooltip("Local position of the model when fully moved along its pivot")]
	public Vector3 pivotOffset;

	// 0 keeps the model at its parent's origin, 1 moves it by the whole pivot offset.
	public float PivotOffsetPercentage
	{
		set { transform.localPosition = pivotOffset * value; }
	}
}
