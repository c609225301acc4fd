/// <summary>
/// Character animations PlayerAnimationsController can play.
/// </summary>
public enum CF_CharacterAnimations
{
	LandStart,
	LandSuccess,
	LandFail,
	LandCrashOnFloor,
	LandCrashToWall,
	IdleStand,
	IdleVariation1,
	IdleVariation2,
	IdleSelected,
	DownToUpSuccess,
	DownToUpIdle
}
