/// <summary>
/// Letters to collect in SwissAlps; CF_CollectableTypes matches this enum's type name.
/// </summary>
public enum CF_LettersCollectables_SwissAlps
{
	A,
	L,
	P,
	E,
	N
}
