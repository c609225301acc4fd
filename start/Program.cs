/*
 * Drives a session through Host. Main takes mobile mode from the --mobile flag, registers the
 * scenes, starts MenuPanels and steps once. It then passes each line that is not blank and not a #
 * comment to Run, until quit, the end of input or Host.QuitRequested. Run maps the first word to
 * Host calls. Screen prints a text snapshot built from Host.Describe, the panels, State and the
 * HUD, preview and audio helpers.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using StandIn;
using Object = UnityEngine.Object;

/// <summary>
/// Plays Unity's part: registers the scenes, starts the menu and runs the commands read from
/// standard input, one per line. Frames run only on "wait"; every other command but "screen" steps
/// one frame after it (a key press two: down, then up).
/// </summary>
public static class Program
{
	const string Help = "commands: wait SECONDS | press BUTTON | release BUTTON | axis NAME VALUE | key KEYCODE [down|up] | click OBJECT [right] | type OBJECT TEXT"
		+ " | drag OBJECT X1 Y1 X2 Y2 [FRAMES] | touch X Y | focus on|off | joystick [NAME] | screen | quit";

	public static int Main(string[] args)
	{
		Host.IsMobile = args.Contains("--mobile");
		Scenes.RegisterAll();
		Host.Start("MenuPanels");
		Host.Step();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// A missing argument throws IndexOutOfRangeException, a bad number FormatException,
			// and an unknown key name or option ArgumentException; each prints the help and the
			// loop reads on.
			try
			{
				// The command word is matched without regard to case, and empty pieces are dropped
				// from the arguments, so "wait  2" (two spaces) still gives a[0] = "2".
				if (!Run(line.Split(new[] { ' ' }, 2)[0].ToLowerInvariant(), line.Split(' ').Skip(1).Where(a => a.Length > 0).ToArray(), line)) break;
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("error: bad arguments for '" + line + "' (" + Help + ")");
			}
		}
		return 0;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same on any machine locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one command; false ends the session.
	static bool Run(string command, string[] a, string line)
	{
		switch (command)
		{
			case "quit": return false;
			case "screen": Screen(); return true;
			// Returns before the shared Host.Step below, so wait runs only its own frames.
			case "wait": Host.Run(F(a[0])); return true;
			case "press": Host.SetButton(a[0], true); break;
			case "release": Host.SetButton(a[0], false); break;
			case "axis": Host.SetAxis(a[0], F(a[1])); break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
				// A bare key press takes this step plus the shared one below: two frames, down
				// then up.
				if (a.Length == 1) { Host.PressKey(key); Host.Step(); }
				else if (a[1] == "down" || a[1] == "up") Host.SetKey(key, a[1] == "down");
				else throw new ArgumentException(a[1]);
				break;
			case "click":
				// No second word means left and "right" means right; any other word throws and is
				// reported as bad arguments.
				var button = a.Length == 1 ? PointerEventData.InputButton.Left : a[1] == "right" ? PointerEventData.InputButton.Right : throw new ArgumentException(a[1]);
				if (!Host.Click(a[0], button)) Console.WriteLine("error: no clickable active object '" + a[0] + "'" + (a.Length > 1 ? " for a right click" : ""));
				break;
			case "type":
				// The text is the rest of the raw line after the object name, so inner spaces
				// survive: "type name Ann Lee" gives "Ann Lee". The search starts at index 4, just
				// past "type".
				if (a.Length < 1 || !Host.Type(a[0], line.Substring(line.IndexOf(a[0], 4) + a[0].Length).Trim()))
					Console.WriteLine("error: no active input field '" + (a.Length > 0 ? a[0] : "") + "'");
				break;
			case "drag":
				if (!Host.Drag(a[0], new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), a.Length > 5 ? int.Parse(a[5]) : 10))
					Console.WriteLine("error: nothing to drag at '" + a[0] + "'");
				break;
			case "touch":
				// The tap exists only during this step; it is cleared before the shared step, so
				// it lasts exactly one frame.
				Host.SetTouches(new Touch { position = new Vector2(F(a[0]), F(a[1])), tapCount = 1 });
				Host.Step();
				Host.SetTouches();
				break;
			case "focus":
				// A mobile player going to the background is also paused, as Unity's mobile players do.
				Host.SendApplicationFocus(a[0] == "on");
				if (Host.IsMobile) Host.SendApplicationPause(a[0] != "on");
				break;
			case "joystick": Host.SetJoystickNames(a); break;
			default:
				// Reports the error and returns without stepping a frame.
				Console.WriteLine("error: unknown command '" + command + "' (" + Help + ")");
				return true;
		}
		Host.Step();
		return true;
	}

	/// <summary>
	/// One decimal, invariant culture: (1.24, 0, -3) prints as (1.2, 0.0, -3.0).
	/// </summary>
	static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z); }

	// Where the level stands: the camera tour, the cannon's aim, the player's flight or landing.
	static string State()
	{
		var overview = LevelOverviewManager.instance;
		var cannon = Object.FindObjectOfType<Cannon>();
		var p = Scenes.ScenePlayer;
		// Checked in order: the camera tour comes before a flying player, the player before the
		// cannon, and the scene name is the fallback.
		if (overview && overview.gameObject.activeInHierarchy) return "view: camera tour";
		// While IsLanding is set but IsLanded is not, the player still reads as "flying".
		if (p && p.Initialized && (p.Transform.enabled || p.IsLanding || p.IsLanded))
			return (p.IsLanded ? "player: landed at " : "player: flying at ") + V(p.cachedTransform.position) + ", speed "
				+ p.Transform.CurrentSpeed.ToString("0.0", CultureInfo.InvariantCulture) + (Time.timeScale == 0 ? " (paused)" : "");
		if (cannon && cannon.Input.enabled)
			return "cannon: aiming, turned " + V(cannon.cachedTransform.localEulerAngles) + ", barrel " + V(cannon.Transform.cannonBarrelPivot.localEulerAngles)
				+ ", predicted path ends at " + V(cannon.GetComponentInChildren<CannonPredictionLineController>().endPoint);
		return "view: " + SceneManager.GetActiveScene().name + (Time.timeScale == 0 ? " (paused)" : "");
	}

	// What the screen shows: the UI per root, the active panels, the HUD's score, time, altitude and speed gauge,
	// the 3D character previews, and what the audio plays.
	static void Screen()
	{
		Console.WriteLine("--- screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s ---");
		foreach (string l in Host.Describe()) Console.WriteLine(l);
		// Active panels print just their name; the others add their state in brackets.
		var panels = Object.FindObjectsOfType<IPanel>().Select(p => p.GetName() + (p.IsActivated ? "" : " (" + p.State + ")"));
		Console.WriteLine("panels: " + string.Join(", ", panels));
		Console.WriteLine(State());
		if (Scenes.ScoreText != null)
			Console.WriteLine("HUD" + (Scenes.ScoreText.gameObject.activeInHierarchy ? "" : " (hidden)") + ": score " + Scenes.ScoreText.text
				+ ", time " + Scenes.TimeText.text + ", altitude " + Scenes.AltitudeText.text);
		var gauge = Object.FindObjectOfType<PlayerHUDController>();
		if (gauge) Console.WriteLine("speed gauge: fill " + N(gauge.speed.visuals.fillAmount) + ", colour " + C(gauge.speed.visuals.color));
		// Lists only previews that have a player; the pose is the last parameter set on the
		// model's Animator.
		foreach (var preview in Object.FindObjectsOfType<CharacterInGUI>().Where(c => c.player))
			Console.WriteLine("preview [" + preview.name + "]: " + preview.player.characterType + ", pose " + preview.player.Character.GetComponent<Animator>().lastParameter);
		AudioSource music = AudioManager.musicSource, wind = AudioManager.windSource;
		Console.WriteLine("audio: music " + Playing(music) + ", wind " + Playing(wind) + " at volume " + N(wind.volume) + ", pitch " + N(wind.pitch));
	}

	static string N(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
	static string C(Color c) { return "(" + N(c.r) + ", " + N(c.g) + ", " + N(c.b) + ")"; }
	static string Playing(AudioSource s) { return (s.clip ? s.clip.name : "none") + (s.isPlaying ? " (playing)" : " (not playing)"); }
}
