/// <summary>
/// Saved as an int.
/// </summary>
public enum UnlockedStates
{
	Locked = 0,
	Unlocked,
	Available,
	NewlyUnlocked = 5
}
