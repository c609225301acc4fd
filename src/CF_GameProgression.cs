/// <summary>
/// Save keys (used by name, sometimes followed by an arena, character or cutscene name).
/// </summary>
public enum CF_GameProgression
{
	ProfileSlotLoaded,
	SelectedCharacter,
	SelectedGameLevel,
	UnlockedState,
	CutsceneShown
}
