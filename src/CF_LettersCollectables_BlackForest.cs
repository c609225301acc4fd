/// <summary>
/// Letters to collect in BlackForest; CF_CollectableTypes matches this enum's type name.
/// </summary>
public enum CF_LettersCollectables_BlackForest
{
	W,
	A,
	L,
	D
}
