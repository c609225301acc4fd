/// <summary>
/// Intro doubles as "no cutscene". Scenes are named "Cutscene_" + the value name.
/// </summary>
public enum Cutscenes
{
	Intro,
	SpanishArenaFinished,
	BlackForestFinished,
	SwissAlpsFinished,
	ParisFinished
}
