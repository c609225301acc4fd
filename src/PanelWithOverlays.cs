/*
 * Helpers for panels that open overlays: they dim and lock a container's CanvasGroup while an
 * overlay is up, restore it afterwards, and clear the EventSystem selection in both cases.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PanelWithOverlays : IPanel
{
	//--------------------------------------------------
	// Overlays
	//--------------------------------------------------
	protected virtual void EnableDisableOverlayImplementor(OverlayPanelImplementor impl)
	{
		// Activating once lets the implementor's Awake run and subscribe to its panel's events;
		// the object is then left inactive.
		impl.gameObject.SetActive(true);
		impl.gameObject.SetActive(false);
	}

	protected virtual void DisableContainer(GameObject container)
	{
		CanvasGroup group = container.GetComponent<CanvasGroup>();

		if(group)
		{
			group.alpha = 0.5f;
			group.interactable = false;
			group.blocksRaycasts = false;
		}

		EventSystem.current.SetSelectedGameObject(null);
	}

	protected virtual void EnableContainer(GameObject container)
	{
		CanvasGroup group = container.GetComponent<CanvasGroup>();
		
		if(group)
		{
			group.alpha = 1.0f;
			group.interactable = true;
			group.blocksRaycasts = true;
		}

		EventSystem.current.SetSelectedGameObject(null);
	}

	//--------------------------------------------------

	protected virtual void HandleOverlayDeactivatedDefault(IPanel panel)
	{
	}
}
