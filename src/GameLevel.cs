/*
 * Wraps an arena number and reads or writes that arena's per-slot records through GameProgress.
 * Each record key is the arena enum name followed by a suffix such as BestScore. The selected
 * level is stored as one slot-level integer. Selected builds a new instance on every read, so
 * instances are compared by LevelValue rather than by reference. Each record setter keeps the
 * larger of the new value and the stored value.
 */
using UnityEngine;

public class GameLevel
{
	private int level = 0;

	public GameLevel(int level)
	{
		this.level = level;
	}

	public static GameLevel Get(int level)
	{
		return new GameLevel(level);
	}
	
	public static GameLevel Selected
	{
		get
		{
			// use get variable
			int value = GameProgress.GetVariable<int>(CF_GameProgression.SelectedGameLevel.ToString(), 0, SaveDepth.Slot);
			return GameLevel.Get(value);
		}
		set
		{
			// use set variable
			GameProgress.SetVariable<int>(CF_GameProgression.SelectedGameLevel.ToString(), value.level, SaveDepth.Slot);
		}
	}

	public int LevelValue
	{
		get
		{
			return this.level;
		}
	}

	public CF_GameArenas Level
	{
		get
		{
			// The raw number is cast without a range check, so a value with no enum member
			// produces a key that starts with the number's text.
			return (CF_GameArenas)this.LevelValue;
		}
	}

	public bool IsSelected
	{
		get
		{
			// Reads the saved selection on every call and compares numbers, because Selected
			// returns a fresh object each time.
			return GameLevel.Selected.LevelValue == this.LevelValue;
		}
	}

	public void Select()
	{
		GameLevel.Selected = this;
	}
	
	public int BestScore
	{
		get
		{
			return GameProgress.GetVariable<int>(Level.ToString() + "BestScore", 0, SaveDepth.Slot);
		}	
		set
		{
			// Records only rise: setting 50 over a stored 80 saves 80, so this setter cannot lower
			// a record.
			int bestValue = Mathf.Max(value, this.BestScore);
			GameProgress.SetVariable<int>(Level.ToString() + "BestScore", bestValue, SaveDepth.Slot);
		}
	}

	public int BestTime
	{
		get
		{
			return GameProgress.GetVariable<int>(Level.ToString() + "BestTime", 0, SaveDepth.Slot);
		}
		set
		{
			int bestValue = Mathf.Max(value, this.BestTime);
			GameProgress.SetVariable<int>(Level.ToString() + "BestTime", bestValue, SaveDepth.Slot);
		}
	}

	public int BestAltitude
	{
		get
		{
			return GameProgress.GetVariable<int>(Level.ToString() + "BestAltitude", 0, SaveDepth.Slot);
		}
		set
		{
			int bestValue = Mathf.Max(value, this.BestAltitude);
			GameProgress.SetVariable<int>(Level.ToString() + "BestAltitude", bestValue, SaveDepth.Slot);
		}
	}

	public int BestRank
	{
		get
		{
			return GameProgress.GetVariable<int>(Level.ToString() + "BestRank", 0, SaveDepth.Slot);
		}
		set
		{
			int bestValue = Mathf.Max(value, this.BestRank);
			GameProgress.SetVariable<int>(Level.ToString() + "BestRank", bestValue, SaveDepth.Slot);
		}
	}
}
