/*
 * Keeps a static registry of awakened panels grouped by runtime type, plus a history of activated
 * panels in activation order. Awake registers a panel and OnDestroy removes it. Find and FindAll
 * look panels up by name or type, and Find prunes destroyed entries it meets. Activate and
 * Deactivate set the state, update the history, optionally toggle the GameObject and raise
 * OnActivated or OnDeactivated, while GetActivePanel reads the newest live history entry.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class IPanel : UIBehaviour {

	public delegate void PanelDelegate (IPanel panel);
	public event PanelDelegate OnActivated;
	public event PanelDelegate OnDeactivated;

	public enum States {
		Unknown, Activated, Deactivated
	};

	[Tooltip("Whether to toggle the game objects active state on activate/deactivate")]
	public bool toggleGameObjectState = true;
	protected States mState = States.Unknown;

	/// <summary>
	/// Keyed by exact runtime type, so a panel of a subclass is listed only under that subclass and
	/// Find&lt;T&gt; with a base type does not see it.
	/// </summary>
	private static Dictionary<System.Type, List<IPanel>> panels = new Dictionary<System.Type, List<IPanel>>();
	/// <summary>
	/// The last live entry is treated as the active panel; Deactivate removes a panel wherever it
	/// sits in the list.
	/// </summary>
	private static List<IPanel> panelsHistory = new List<IPanel>();
	private static void Register (IPanel panel) {

		if (panel == null) return;

		System.Type type = panel.GetType();

		if (!panels.ContainsKey(type))
			panels.Add(type, new List<IPanel>());

		// The Contains check keeps a panel from being listed twice when Awake runs more than once,
		// as when PanelRegistrationForcer invokes it through reflection.
		if (!panels[type].Contains(panel))
			panels[type].Add(panel);
	}
	private static void Unregister (IPanel panel) {
		
		if (panel == null) return;
		
		System.Type type = panel.GetType();
		
		if (panels.ContainsKey(type))
			panels[type].Remove(panel);
	}
	public static IPanel Find (string name) { return Find (name, false); }
	/// <summary>
	/// Copies panels of every type into one new list, so the first match in dictionary order wins,
	/// and any pruning of destroyed panels affects only that copy, not the registry.
	/// </summary>
	public static IPanel Find (string name, bool caseSensitive) {

		if (!caseSensitive) name = name.ToLower();

		List<IPanel> list = new List<IPanel>();
		foreach (KeyValuePair<System.Type, List<IPanel>> pair in panels) {
			if (pair.Value != null && pair.Value.Count > 0)
				list.AddRange(pair.Value);
		}
		
		return Find (list, name, caseSensitive);
	}
	public static T Find<T> () where T : IPanel  { return Find<T> (string.Empty); }
	public static T Find<T> (string name) where T : IPanel { return Find<T>(name, false); }
	/// <summary>
	/// Searches only the list registered under exactly T, and casts the match with as.
	/// </summary>
	public static T Find<T> (string name, bool caseSensitive) where T : IPanel {	

		if (!caseSensitive) name = name.ToLower();

		List<IPanel> list;
		if (panels.TryGetValue(typeof(T), out list) && list.Count > 0)
			return Find(list, name, caseSensitive) as T;
			
		return null;
	}
	public static List<IPanel> FindAll (System.Type type) {

		List<IPanel> list;
		if (panels.TryGetValue(type, out list))
			return list;

		return new List<IPanel>();
	}
	private static IPanel Find (List<IPanel> list, string name, bool caseSensitive) {

		if (list == null || list.Count == 0)
			return null;
		
		if (!caseSensitive) name = name.ToLower();

		bool destroyed = false;
		foreach (IPanel panel in list) {
			
			// Unity's == reports destroyed objects as null; they are skipped and removed from the
			// list once a match is returned or the scan ends.
			if (panel == null) {

				destroyed = true;
				continue;
			}
			
			string panelName = panel.name;
			string panelIName = panel.GetName();

			if (!caseSensitive) {
				panelName = panelName.ToLower();
				panelIName = panelIName.ToLower();
			}

			// An empty name matches the first live panel, which is how Find<T>() returns any panel
			// of type T; otherwise either the GameObject name or GetName may match.
			if (string.IsNullOrEmpty(name) || panelName.Equals(name) || panelIName.Equals(name)) {

				if (destroyed)
					list.RemoveAll(x => x == null);

				return panel;
			}
		}

		if (destroyed)
			list.RemoveAll(x => x == null);
		
		return null;
	}
	public static List<IPanel> GetActivePanels () {

		List<IPanel> activePanels = new List<IPanel>();
		foreach (KeyValuePair<System.Type, List<IPanel>> pair in panels) {

			foreach (IPanel panel in pair.Value)
				if (panel.IsActivated)
					activePanels.Add(panel);
		}

		return activePanels;
	}
	public static IPanel GetActivePanel () {

		IPanel panel = null;
		// Drops destroyed panels off the top of the history until a live one is found, and returns
		// null when the history empties.
		while (panel == null && panelsHistory.Count > 0) {

			panel = panelsHistory[panelsHistory.Count - 1];

			if (panel == null)
				panelsHistory.RemoveAt(panelsHistory.Count - 1);
		}

		return panel;
	}
	
	
	public States State { get { return mState; } }
	public bool IsActivated { get { return mState == States.Activated; } }
	public bool IsDeactivated { get { return mState == States.Deactivated; } }
	
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake () {

		Register(this);
	}
	

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy () {

		Unregister(this);
	}
	
	
	/// <summary>
	/// Activate this instance.
	/// </summary>
	public virtual void Activate () {

		// The guard keeps a repeat call from adding a duplicate history entry or raising
		// OnActivated again; panels in Unknown or Deactivated state both pass.
		if (IsActivated) return;

		mState = States.Activated;

		panelsHistory.Add(this);


		//show
		if (toggleGameObjectState) gameObject.SetActive (true);
		
		//call event on activate
		if (OnActivated != null) OnActivated (this);
	}
	
	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public virtual void Deactivate () {

		// A panel still in Unknown state passes this guard, so a panel that was never activated
		// can still be hidden.
		if (IsDeactivated) return;

		mState = States.Deactivated;

		panelsHistory.Remove(this);

		
		//hide
		if (toggleGameObjectState) gameObject.SetActive (false);
		
		//call event on deactivate
		if (OnDeactivated != null) OnDeactivated (this);
	}


	public virtual string GetName () {

		return gameObject.name;
	}


	UnityEngine.UI.Button[] myButtons;
	/// <summary>
	/// On mobile, when no finger is down, each child button (inactive ones included, cached on the
	/// first frame) is deselected and exited to clear highlights left by the last touch; buttons
	/// added after that first cache are not covered.
	/// </summary>
	void LateUpdate() {

		if (Application.isMobilePlatform) {

			if (myButtons == null)
				myButtons = GetComponentsInChildren<UnityEngine.UI.Button>(true);

			if (Input.touchCount == 0) {

				for (int i = 0; i < myButtons.Length; i++) {

					myButtons[i].OnDeselect(null);
					myButtons[i].OnPointerExit(null);
				}
			}
		}
	}
}
