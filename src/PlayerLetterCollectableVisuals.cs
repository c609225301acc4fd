using UnityEngine;


public class PlayerLetterCollectableVisuals : PlayerCollectableVisuals 
{
	[System.Serializable]
	public class LetterVisual
	{
		public GameObject[] visuals;
		public GameObject selectedVisual;
		
		// The part we want to increment
		public CF_GameArenas SelectedArena;
		public CF_LettersCollectables_SpanishArena LettersSpanishArena;
		public CF_LettersCollectables_BlackForest LettersBlackForest;
		public CF_LettersCollectables_SwissAlps LettersSwissAlps;
		public CF_LettersCollectables_Paris LettersParis;
	}

	[Header("Letters")]
	public LetterVisual letterVisuals;

	protected override void Awake() 
	{
		base.Awake();

		// Hides all letter meshes, then shows only the chosen one.
		foreach(GameObject go in letterVisuals.visuals) {
			go.SetActive(false);
		}
		letterVisuals.selectedVisual.SetActive(true);

		// we don't need the variable anymore, remove ref
		GetComponent<PlayerPickup>().OnPickedUp += HandlePickup;
		// Released after use; any later access to letterVisuals fails.
		letterVisuals = null;
	}

	void HandlePickup (PlayerPickup p)
	{
		// Play the pickup sound here
		AudioManager.PlaySFX(Clips.SFX.InteractableCollectable);

		//Do yell
		YellManager.ShowYell(YellManager.Type.PosMid);
	}
}
