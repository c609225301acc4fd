/// <summary>
/// A part of the player. Player.Initialize hands itself to every one under it, then calls
/// PlayerAwake on all of them before PlayerStart on any.
/// </summary>
public interface IPlayerController
{
	Player Player { get; set; }

	void PlayerAwake();

	void PlayerStart();
}
