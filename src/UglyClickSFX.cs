/*
 * Plays a click sound each time the UI selection moves to a new object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UglyClickSFX : MonoBehaviour
{
	private GameObject savedGameObject;

	private void Update()
	{
		if (this.savedGameObject != EventSystem.current.currentSelectedGameObject)
		{
			// Stores the new selection even when it is null, so clearing the selection is silent.
			this.savedGameObject = EventSystem.current.currentSelectedGameObject;
			if (this.savedGameObject != null)
			{
				// At the default setting this plays at 0.3 × 0.8 = 0.24.
				AudioManager.PlaySFX(Clips.SFX.MenuClick, 0.3f);
			}
		}
	}
}
