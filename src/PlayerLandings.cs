/// <summary>
/// The ways a flight can end.
/// </summary>
public enum PlayerLandings
{
	Successful,
	SuccessfulOnTarget,
	CrashGlide,
	CrashStop
}
