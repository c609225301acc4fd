/// <summary>
/// Cannonball is always free; arena k unlocks character k + 1.
/// </summary>
public enum CF_Characters
{
	Cannonball,
	Bockli,
	Ed,
	Edda,
	Europhant,
	Louis
}
