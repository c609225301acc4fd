using System;
using StandIn;

/// <summary>
/// The scenes the code loads by name, built in code (no art). Tests reuse them:
/// Host.Reset(); Scenes.RegisterAll(); Host.Start("MenuPanels");
/// </summary>
public static partial class Scenes
{
	public static void RegisterAll()
	{
		RegisterPrefabs();
		Host.RegisterScene("MenuPanels", MenuPanels);
		Host.RegisterScene("Loading", Loading);
		Host.RegisterScene("Leaderboards", Leaderboards);
		Host.RegisterScene("InGameSetup", InGameSetup);
		foreach (CF_GameArenas arena in Enum.GetValues(typeof(CF_GameArenas)))
		{
			var a = arena;
			Host.RegisterScene(a.ToString(), () => Arena(a));
		}
		Host.RegisterScene("Cutscenes", CutsceneHost);
		foreach (Cutscenes cutscene in Enum.GetValues(typeof(Cutscenes)))
			Host.RegisterScene("Cutscene_" + cutscene, CutsceneClip);
	}
}
