using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// this class is sober and free of dependencies. dependencies must be added in the inheriting classes
/// </summary>
public abstract class GPData {

	public Dictionary<string, string> data;


	public GPData ()  {

		data = new Dictionary<string, string>();
	}


	public string this[string key] {

		// Reading a missing key stores and returns an empty string, so reads never throw but do
		// add keys.
		get { 
			
			if (!data.ContainsKey(key))
				data[key] = string.Empty;
			
			return data[key]; 
		}
		// Adds a new key or overwrites an existing one.
		set { 

			if (!data.ContainsKey(key))
				data.Add(key, value);
			
			else data[key] = value; 
		}
	}
}



public class GPHighscore : GPData {

	public int rank;
	public int score;


	public GPHighscore () : base () { }


	public override string ToString() {
		
		// Prints "null" instead of throwing when data has been cleared.
		return string.Format ("[GPHighscore] rank:{0}, score:{1}, details#:{2}", rank, score, data != null ? "" + data.Count : "null");
	}
}



public class GPSlot : GPData {

	public GPSlot (int index) {

		this.index = index;
		data = new Dictionary<string, string>();
	}

	/// <summary>
	/// Fixed at construction. Save and Load rely on it to identify the slot.
	/// </summary>
	public readonly int index;
	public static GPSlot Current { get { return GameProgress.GetSlot(GameProgress.CurrentSlot, false); }  }


	public void Save () { 

		GameProgress.SaveSlot(this);
	}
	public void Load () { 

		GameProgress.LoadSlot(index);
	}


	public override string ToString() {
		
		return string.Format ("[GPSlot] index:{0}, data#:{1}", index, data != null ? "" + data.Count : "null");
	}
}



/// <summary>
/// Where a variable lives: in the loaded slot, or outside every slot.
/// </summary>
public enum SaveDepth {
	Slot,
	Global
}



/// <summary>
/// Save system on PlayerPrefs. A slot's data is packed into one string; values are kept as
/// invariant-culture strings and converted to the asked type when read.
/// </summary>
public static class GameProgress {

	public delegate void HighscoresDelegate (int start, GPHighscore[] highscores);
	public delegate void ErrorDelegate (int code, string reason);
	public delegate bool HighscoreAddDelegate (GPHighscore highscore, string type);
	public delegate void HighscoreGetDelegate (int start, int count, string type, HighscoresDelegate onSuccess, ErrorDelegate onError, GPHighscore[] localHighscores);

	/// <summary>
	/// Asked before a highscore is kept locally; false from any subscriber drops the local copy.
	/// </summary>
	public static event HighscoreAddDelegate HighscoreAddHook;
	/// <summary>
	/// When subscribed, answers highscore requests instead of the local list.
	/// </summary>
	public static event HighscoreGetDelegate HighscoreGetHook;

	const string SlotPrefix = "GP_Slot";
	const string GlobalPrefix = "GP_Global_";

	// One instance per slot index, refreshed when the stored text differs from the one it was read from.
	static Dictionary<int, GPSlot> slots = new Dictionary<int, GPSlot>();
	static Dictionary<int, string> slotTexts = new Dictionary<int, string>();

	static string loadedLevel;

	public static int CurrentSlot { get; private set; }


	//--------------------------------------------------
	// Slots
	//--------------------------------------------------
	public static GPSlot GetSlot (int index, bool createIfNull) {

		string text = PlayerPrefs.HasKey(SlotPrefix + index) ? PlayerPrefs.GetString(SlotPrefix + index) : null;
		GPSlot slot;
		slots.TryGetValue(index, out slot);

		if (text == null) {

			if (!createIfNull) return null;

			// The cached instance is reused, so profiles holding it stay in step.
			if (slot == null) slot = new GPSlot(index);
			else slot.data.Clear();

			SaveSlot(slot);
			return slot;
		}

		string loaded;
		if (slot == null || !slotTexts.TryGetValue(index, out loaded) || loaded != text) {

			if (slot == null) slot = new GPSlot(index);
			Unpack(text, slot.data);
			slots[index] = slot;
			slotTexts[index] = text;
		}

		return slot;
	}

	public static void SaveSlot (GPSlot slot) {

		string text = Pack(slot.data);
		PlayerPrefs.SetString(SlotPrefix + slot.index, text);
		PlayerPrefs.Save();
		slots[slot.index] = slot;
		slotTexts[slot.index] = text;
	}

	public static void LoadSlot (int index) {

		CurrentSlot = index;
	}

	public static void ClearSlot (int index) {

		PlayerPrefs.DeleteKey(SlotPrefix + index);
		PlayerPrefs.Save();
		slotTexts.Remove(index);
	}

	public static void SetLoadedLevel (string level) {

		loadedLevel = level;
	}


	//--------------------------------------------------
	// Variables
	//--------------------------------------------------
	public static T GetVariable<T> (string key, T defaultValue, SaveDepth depth = SaveDepth.Slot) {

		string text = null;

		if (depth == SaveDepth.Global) {

			if (PlayerPrefs.HasKey(GlobalPrefix + key))
				text = PlayerPrefs.GetString(GlobalPrefix + key);
		}
		else {

			// Without a loaded slot every variable reads as its default.
			GPSlot slot = GetSlot(CurrentSlot, false);
			if (slot != null) slot.data.TryGetValue(key, out text);
		}

		if (text == null) return defaultValue;

		try {
			// Ints are read through double, so a stored float such as "5" or "2.0" reads as an int.
			if (typeof(T) == typeof(int))
				return (T)(object)(int)double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

			return (T)System.Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (System.FormatException) {

			return defaultValue;
		}
	}

	public static void SetVariable<T> (string key, T value, SaveDepth depth = SaveDepth.Slot) {

		string text = System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

		if (depth == SaveDepth.Global) {

			PlayerPrefs.SetString(GlobalPrefix + key, text);
			PlayerPrefs.Save();
			return;
		}

		GPSlot slot = GetSlot(CurrentSlot, false);
		if (slot == null) {

			Debug.LogWarning("[GameProgress] No slot loaded, " + key + " is not saved");
			return;
		}

		slot[key] = text;
		SaveSlot(slot);
	}

	public static T GetGlobalVariable<T> (string key, T defaultValue) {

		return GetVariable<T>(key, defaultValue, SaveDepth.Global);
	}

	public static void SetGlobalVariable<T> (string key, T value) {

		SetVariable<T>(key, value, SaveDepth.Global);
	}


	//--------------------------------------------------
	// Highscores (local lists live in the loaded slot, best first)
	//--------------------------------------------------
	public static void HighscoreLevelAdd (int score, int keep, string type, params string[] data) {

		GPHighscore highscore = new GPHighscore();
		highscore.score = score;

		// data holds key, value pairs
		for (int i = 0; i + 1 < data.Length; i += 2)
			highscore[data[i]] = data[i + 1];

		bool keepLocal = true;
		if (HighscoreAddHook != null) {

			foreach (HighscoreAddDelegate hook in HighscoreAddHook.GetInvocationList())
				keepLocal &= hook(highscore, type);
		}

		if (!keepLocal) return;

		List<GPHighscore> list = LoadHighscores(type);
		int index = 0;
		while (index < list.Count && list[index].score >= score)
			index++;

		list.Insert(index, highscore);
		if (list.Count > keep)
			list.RemoveRange(keep, list.Count - keep);

		List<string> entries = new List<string>();
		foreach (GPHighscore h in list)
			entries.Add(h.score + ";" + Pack(h.data));

		SetVariable("Highscores" + type, string.Join("|", entries.ToArray()));
	}

	public static void HighscoreLevelGet (int start, int count, HighscoresDelegate onSuccess, ErrorDelegate onError, string type) {

		List<GPHighscore> list = LoadHighscores(type);

		if (HighscoreGetHook != null) {

			HighscoreGetHook(start, count, type, onSuccess, onError, list.ToArray());
			return;
		}

		start = Mathf.Clamp(start, 0, list.Count);
		onSuccess(start, list.GetRange(start, Mathf.Min(count, list.Count - start)).ToArray());
	}

	static List<GPHighscore> LoadHighscores (string type) {

		List<GPHighscore> list = new List<GPHighscore>();
		string text = GetVariable("Highscores" + type, string.Empty);

		foreach (string entry in text.Split('|')) {

			int separator = entry.IndexOf(';');
			if (separator < 0) continue;

			GPHighscore highscore = new GPHighscore();
			highscore.score = int.Parse(entry.Substring(0, separator));
			highscore.rank = list.Count + 1;
			Unpack(entry.Substring(separator + 1), highscore.data);
			list.Add(highscore);
		}

		return list;
	}


	//--------------------------------------------------
	// Packing: "key=value&key=value", both escaped, so the text holds no separators of its own
	//--------------------------------------------------
	static string Pack (Dictionary<string, string> data) {

		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, string> pair in data)
			parts.Add(System.Uri.EscapeDataString(pair.Key) + "=" + System.Uri.EscapeDataString(pair.Value ?? string.Empty));

		return string.Join("&", parts.ToArray());
	}

	static void Unpack (string text, Dictionary<string, string> data) {

		data.Clear();
		foreach (string part in text.Split('&')) {

			int separator = part.IndexOf('=');
			if (separator > 0)
				data[System.Uri.UnescapeDataString(part.Substring(0, separator))] = System.Uri.UnescapeDataString(part.Substring(separator + 1));
		}
	}
}
