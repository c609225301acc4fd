/*
 * Stores a list of transition snapshots for a Selectable and applies one of them by index.
 * AddCurrentState appends the Selectable's current sprite, colors, sprite state and animation
 * triggers. UpdateState copies back only the part that matches the Selectable's transition mode,
 * plus the sprite when updateSourceImage is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectableTransitionStates : MonoBehaviour
{
	public enum States { Normal, Selected }

	[System.Serializable]
	public class Transition
	{
		public Sprite sourceImage;
		
		[Header ("ColorBlock")]
		public ColorBlock colors;

		[Header ("SpriteState")]
		public SpriteState spriteState;

		[Header ("AnimationTriggers")]
		public AnimationTriggers animationTriggers;
	}

	public int index;
	public bool updateSourceImage = true;

	public List<Transition> transitions = new List<Transition>();

	/// <summary>
	/// Adding the component records its current look as entry 0.
	/// </summary>
	protected virtual void Reset()
	{
		AddCurrentState ();
	}

	/// <summary>
	/// The index parameter must be within transitions. It shadows the index field, which is passed
	/// in only by SetCurrentState.
	/// </summary>
	public virtual void UpdateState( int index )
	{
		var selectable = GetComponent<Selectable>();

		// The target graphic is cast to Image, so this path needs an Image target.
		if (updateSourceImage)
		{
			(selectable.targetGraphic as Image).sprite = transitions[index].sourceImage;
		}

		// Only the block for the active mode is copied; None leaves the Selectable as it is.
		switch (selectable.transition)
		{
		case Selectable.Transition.None:
			break;
		case Selectable.Transition.ColorTint:
			selectable.colors = transitions [index].colors;
			break;
		case Selectable.Transition.SpriteSwap:
			selectable.spriteState = transitions [index].spriteState;
			break;
		case Selectable.Transition.Animation:
			selectable.animationTriggers = transitions [index].animationTriggers;
			break;
		default:
			break;
		}
	}
		
	[ContextMenu("Set Current State")]
	public void SetCurrentState()
	{
		UpdateState (index);
	}

	[ContextMenu("Add Current State")]
	public void AddCurrentState()
	{
		var selectable = GetComponent<Selectable>();

		Transition transition = new Transition();

		transition.sourceImage = updateSourceImage ?
			(selectable.targetGraphic as Image).sprite :
			null;
		transition.colors = selectable.colors;
		transition.spriteState = selectable.spriteState;
		transition.animationTriggers = selectable.animationTriggers;

		transitions.Add (transition);
	}
}
