/// <summary>
/// Arenas in play order: the names are the scene names, value + 1 is the arena (and character) a
/// finished arena unlocks, and arrays are indexed by value.
/// </summary>
public enum CF_GameArenas
{
	SpanishArena,
	BlackForest,
	SwissAlps,
	Paris,
	Infinite
}
