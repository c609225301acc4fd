/*
 * Runs in edit mode as well as in play mode. When the sibling pad raises Bounced, it plays a sound
 * for the pad's direction type. UpdatePads switches on only the visual object for the current type
 * and sets the pad's override transform to that type's transform. Fixed-direction bounces also
 * play the boost ring sound, so they get two sounds.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerBouncePad))]
[ExecuteInEditMode]
public class PlayerBouncePadVisuals : MonoBehaviour {

	public GameObject reflectDirectionVisuals;
	public GameObject fixedDirectionVisuals;
	public GameObject sphereDirectionVisuals;

	[Space(8f)]
	public Transform reflectDirectionOverrideTransform;
	public Transform fixedDirectionOverrideTransform;
	public Transform sphereDirectionOverrideTransform;

	/// <summary>
	/// Because of ExecuteInEditMode, Awake and this subscription also run in the editor.
	/// </summary>
	void Awake() {
		GetComponent<PlayerBouncePad> ().Bounced += HandleBounce;
	}

	void HandleBounce (PlayerBouncePad b) {
		switch (b.bounceDirection) {
		case PlayerBouncePad.DirectionType.FixedDirection:
			AudioManager.PlaySFX (Clips.SFX.InteractableBounceFixedDirection);
		    break;
		case PlayerBouncePad.DirectionType.ReflectDirection:
			AudioManager.PlaySFX (Clips.SFX.InteractableBounceReflect);
			break;
		case PlayerBouncePad.DirectionType.SphereDirection:
			AudioManager.PlaySFX (Clips.SFX.InteractableBounceSphere);
			break;
		default:
			Debug.LogError ("Undefined Bounce type");
			break;
		}

		// Played in addition to the sound the switch above already played.
		if (b.bounceDirection == PlayerBouncePad.DirectionType.FixedDirection) {
			AudioManager.PlaySFX (Clips.SFX.InteractableBoostRing);
		}
	}

	/// <summary>
	/// All three visual objects must be assigned. If the type matches none of the three, every
	/// visual is disabled and overrideTransform keeps its previous value.
	/// </summary>
	protected virtual void UpdatePads() {
	    PlayerBouncePad pad = GetComponent<PlayerBouncePad>();
		PlayerBouncePad.DirectionType type = pad.bounceDirection;

		reflectDirectionVisuals.SetActive (type == PlayerBouncePad.DirectionType.ReflectDirection);
		fixedDirectionVisuals.SetActive (type == PlayerBouncePad.DirectionType.FixedDirection);
		sphereDirectionVisuals.SetActive (type == PlayerBouncePad.DirectionType.SphereDirection);

		if (type == PlayerBouncePad.DirectionType.ReflectDirection) {
			pad.overrideTransform = reflectDirectionOverrideTransform;
		} else if (type == PlayerBouncePad.DirectionType.FixedDirection) {
			pad.overrideTransform = fixedDirectionOverrideTransform;
		} else if (type == PlayerBouncePad.DirectionType.SphereDirection) {
			pad.overrideTransform = sphereDirectionOverrideTransform;
		}
	}
}
