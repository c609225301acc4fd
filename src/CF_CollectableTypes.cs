/// <summary>
/// One value per letter set, named exactly like the letter enums, which callers compare by name.
/// </summary>
public enum CF_CollectableTypes
{
	None,
	CF_LettersCollectables_SpanishArena,
	CF_LettersCollectables_BlackForest,
	CF_LettersCollectables_SwissAlps,
	CF_LettersCollectables_Paris
}
