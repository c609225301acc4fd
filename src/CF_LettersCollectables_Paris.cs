/// <summary>
/// Letters to collect in Paris; CF_CollectableTypes matches this enum's type name.
/// </summary>
public enum CF_LettersCollectables_Paris
{
	P,
	A,
	R,
	I,
	S
}
