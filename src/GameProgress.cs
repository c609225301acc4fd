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
