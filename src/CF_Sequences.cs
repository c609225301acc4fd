/// <summary>
/// Sequence identifiers; this enum has a single value, CannonFire, for now.
/// </summary>
public enum CF_Sequences
{
	CannonFire
}
