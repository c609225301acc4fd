using UnityEngine;

/// <summary>
/// Base animator plays nothing. It reports finishing at once, then says whether it claims the
/// panel.
/// </summary>
public class IPanelAnimator : MonoBehaviour {

	public delegate void PanelAnimatorDelegate (IPanelAnimator animator, IPanel panel);

	protected virtual void Awake () {}
	protected virtual void Start () {}

	/// <summary>
	/// Animate this instance. Returns true if the animator claim to control the panel.
	/// </summary>
	/// <param name="panel">The panel to animate.</param>
	/// <param name="onFinish">On finish.</param>
	public virtual bool Animate (IPanel panel, PanelAnimatorDelegate onFinish) {

		// onFinish runs synchronously, before Animate returns.
		if (onFinish != null)
			onFinish(this, panel);

		return Claim();
	}

	/// <summary>
	/// Claim this instance. Returns true if the animator is enabled.
	/// </summary>
	public virtual bool Claim () {

		return enabled;
	}
}
