/// <summary>
/// Letters to collect in SpanishArena; CF_CollectableTypes matches this enum's type name.
/// </summary>
public enum CF_LettersCollectables_SpanishArena
{
	F,
	I,
	E,
	S,
	T,
	A
}
