/*
 * Wraps a save slot as a user profile. Name and email are slot fields saved on each change, and
 * the character choice is a slot-level progress variable. Current starts from the last loaded slot
 * index stored globally and is replaced whenever the active slot's index differs. Load makes the
 * slot active, records it as last loaded and initializes the API handler with this profile.
 */
using UnityEngine;

public class UserProfile
{
	static UserProfile current;

	GPSlot slot;

	public UserProfile(GPSlot slot)
	{
		this.slot = slot;
	}

	public static UserProfile Current
	{
		get
		{
			if (current == null) {
				current = Get(LastLoaded);
			}
			GPSlot currentSlot = GPSlot.Current;
			// A new profile is built when none was found but a slot is active, or when the active
			// slot changed. With no active slot, the cached profile is returned as is.
			if ((current == null && currentSlot != null) || (currentSlot != null && currentSlot.index != current.Index)) {
				// Assign new current user profile
				current = new UserProfile(currentSlot);
			}
			return current;
		}
	}

	public static UserProfile Get(int index, bool createIfNull = false)
	{
		// Index 0, which is also the default for LastLoaded, maps to slot 1.
		if (index == 0) {
			index = 1;
		}
		GPSlot slot = GameProgress.GetSlot(index, createIfNull);
		if (slot != null) {
			return new UserProfile(slot);
		}
		return null;
	}

	public static int LastLoaded {
		get {
			return GameProgress.GetGlobalVariable<int>(CF_GameProgression.ProfileSlotLoaded.ToString(), 0);
		}
		private set {
			GameProgress.SetGlobalVariable<int>(CF_GameProgression.ProfileSlotLoaded.ToString(), value);
		}
	}

	public void Delete()
	{
		// A reference check, so other instances for the same slot stay cached elsewhere.
		if (current == this) {
			current = null;
		}
		GameProgress.ClearSlot(Index);
	}

	public void Load()
	{
		GameProgress.LoadSlot(Index);
		LastLoaded = Index;
		GameUpAPIHandler.Init(this);
	}

	#region Properties
	public int Index
	{
		get
		{
			return slot.index;
		}
	}

	public bool Selected
	{
		get
		{
			return GameProgress.CurrentSlot == Index;
		}
		// Assigning either true or false loads this slot.
		set
		{
			slot.Load();
		}
	}

	public string Name
	{
		get
		{
			return slot["name"];
		}
		set
		{
			slot["name"] = value;
			slot.Save();
		}
	}

	public string Email
	{
		get
		{
			return slot["email"];
		}
		set
		{
			slot["email"] = value;
			slot.Save();
			// The API handler is told only when this profile is the active one.
			if (Current != null && Current.Index == Index) {
				GameUpAPIHandler.HandleProfileUpdated(this);
			}
		}
	}
	#endregion

	#region Userdata

	public CF_Characters Character {
		get {
			return (CF_Characters)GameProgress.GetVariable<int>(CF_GameProgression.SelectedCharacter.ToString(), 0, SaveDepth.Slot);
		}
		set {
			GameProgress.SetVariable<int>(CF_GameProgression.SelectedCharacter.ToString(), (int) value, SaveDepth.Slot);
		}
	}

	#endregion
}
