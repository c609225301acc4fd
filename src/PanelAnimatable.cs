/*
 * A panel that plays an animator when it is shown and when it is hidden. Activation is immediate:
 * base.Activate shows the panel before the animation starts. Deactivation waits for the animator's
 * finish callback before base.Deactivate hides it. In Animator, a null animator finishes at once,
 * and the panel's own callback runs before the onFinish UnityEvent.
 */
using UnityEngine;

public class PanelAnimatable : IPanel {
	
	[System.Serializable]
	public class Animators {

		[System.Serializable]
		public class Animator {
			public IPanelAnimator animator;
			public AnimatorEvent onStart;
			public AnimatorEvent onFinish;

			public void Animate (IPanel panel, System.Action onFinished) {
				
				Start(animator, panel);
				
				if (animator != null) {
					animator.Animate(panel, (a, p) => {

						Finish(a, p, onFinished);
					});
				}
				else {
					
					Finish(animator, panel, onFinished);
				}
			}
			
			void Start (IPanelAnimator animator, IPanel panel) {
				
				if (onStart != null) onStart.Invoke(animator, panel);
			}
			
			void Finish (IPanelAnimator animator, IPanel panel, System.Action onFinished) {
				
				if (onFinished != null)
					onFinished();
				
				if (onFinish != null)
					onFinish.Invoke(animator, panel);
			}
		}

		[System.Serializable]
		public class AnimatorEvent : UnityEngine.Events.UnityEvent<IPanelAnimator, IPanel> { }
		
		
		public Animator onActivate;
		public Animator onDeactivate;
	}

	public Animators animations = new Animators();

	protected override void Awake () {

		base.Awake ();
	}

	public override void Activate () {

		base.Activate ();

		animations.onActivate.Animate(this, ActivateAnimationFinished);
	}

	protected virtual void ActivateAnimationFinished () {}


	public override void Deactivate () {
		
		// State, history and the GameObject are left untouched until the animation reports back,
		// which keeps the panel visible while the deactivation animation plays.
		animations.onDeactivate.Animate(this, () => {

			base.Deactivate ();

			DeactivateAnimationFinished();
		});
	}

	protected virtual void DeactivateAnimationFinished () {}
}
