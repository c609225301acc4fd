/*
 * Static store of per-level values (score, time, altitude, landing target score, landed on target)
 * plus collected collectable ids by type, shared between menu and level code. Each setter raises
 * its change event with the old and new values, but only when the value really changes. Reset
 * drops all subscribers, zeroes the values and makes a fresh collectable dictionary. The
 * collectable methods need that dictionary, which is null until Reset or other code assigns it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// holds info on menu variables
// global between menu and game levels
public static class GameLevelProgress {

	public delegate void IntDelegate(int pre, int post);
	public static event IntDelegate ScoreChanged;

	public delegate void FloatDelegate(float pre, float post);
	public static event FloatDelegate TimeChanged;
	public static event FloatDelegate AltitudeChanged;
	
	public delegate void BoolDelegate(bool pre, bool post);
	public static event BoolDelegate LandedOnTargetChanged;
	public static event IntDelegate LandingTargetScoreChanged;


	private static int score = 0;
	public static int Score {
		get {
			return score;
		}
		set {
			// Setting the same value does nothing. For example, 5 to 5 fires no event, while 5 to
			// 7 fires (5, 7).
			if (score != value) {
				int pre = score;
				score = value;
				
				if (ScoreChanged != null) {
					ScoreChanged(pre, score);
				}
			}
		}
	}

	private static float time = 0f;
	public static float Time {
		get {
			return time;
		}
		set {
			// The float comparison is exact, so even a tiny change fires TimeChanged.
			if (time != value) {
				float pre = time;
				time = value;
				
				if (TimeChanged != null) {
					TimeChanged(pre, time);
				}
			}
		}
	}

	private static float altitude = 0f;
	public static float Altitude {
		get {
			return altitude;
		}
		set {
			if (altitude != value) {
				float pre = altitude;
				altitude = value;
				
				if (AltitudeChanged != null) {
					AltitudeChanged(pre, altitude);
				}
			}
		}
	}

	private static int landingTargetScore = 0;
	public static int LandingTargetScore {
		get {
			return landingTargetScore;
		}
		set {
			if (landingTargetScore != value) {
				int pre = landingTargetScore;
				landingTargetScore = value;
				
				if (LandingTargetScoreChanged != null) {
					LandingTargetScoreChanged(pre, landingTargetScore);
				}
			}
		}
	}

	private static bool landedOnTarget = false;
	public static bool LandedOnTarget {
		get {
			return landedOnTarget;
		}
		set {
			if (landedOnTarget != value) {
				bool pre = landedOnTarget;
				landedOnTarget = value;
				
				if (LandedOnTargetChanged != null) {
					LandedOnTargetChanged(pre, landedOnTarget);
				}
			}
		}
	}

	public static Dictionary<CF_CollectableTypes, List<int>> CollectedCollectables; // store

	/// <summary>
	/// Duplicates are kept: adding id 3 twice stores [3, 3].
	/// </summary>
	public static void AddCollectedCollectable(CF_CollectableTypes type, int collected) {
		if (!CollectedCollectables.ContainsKey(type)) {
			CollectedCollectables.Add(type, new List<int>());
		}

		CollectedCollectables[type].Add(collected);
	}

	public static int[] GetCollectedCollectables(CF_CollectableTypes type) {
		List<int> val;
		
		if (CollectedCollectables.TryGetValue(type, out val)) {
			// Returns a copy, so callers cannot change the stored list.
			return val.ToArray();
		}
		
		return new int[0];
	}

	public static bool HasCollected(string enumTypeName, int collectable) {
		foreach (KeyValuePair<CF_CollectableTypes, List<int>> pair in CollectedCollectables) {
			// Types are matched by their enum name string, so an unknown name just returns false.
			if (pair.Key.ToString() == enumTypeName) {
				return pair.Value.Contains(collectable);
			}
		}

		return false;
	}

	public static void ClearCollected(string enumTypeName) {
		foreach (KeyValuePair<CF_CollectableTypes, List<int>> pair in CollectedCollectables) {
			if (pair.Key.ToString() == enumTypeName) {
				// Only the list is cleared and the type key stays, so GetCollectedCollectables
				// then returns an empty array.
				pair.Value.Clear();
			}
		}
	}

	// this one is called when exiting the game
	public static void Reset() {
		// Dropping subscribers means listeners from an ended level are not called later and must
		// subscribe again.
		ScoreChanged = null;
		TimeChanged = null;
		AltitudeChanged = null;
		LandedOnTargetChanged = null;
		LandingTargetScoreChanged = null;
		
		score = 0;
		time = 0f;
		altitude = 0f;
		landingTargetScore = 0;
		landedOnTarget = false;
		
		CollectedCollectables = new Dictionary<CF_CollectableTypes, List<int>>(); // reset
	}

}
