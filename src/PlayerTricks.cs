/// <summary>
/// Tricks the player can make; a trick is running while the current value is 0 or more.
/// </summary>
public enum PlayerTricks
{
	None = -1,
	Salto
}
