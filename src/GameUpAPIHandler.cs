/*
 * Connects the game's local highscore system to an online leaderboard service. Initialize runs
 * before the first scene loads, picks the client key by build type and hooks GameProgress's
 * highscore add and get calls. Init must then log in, or register a generated account, for a
 * profile. Only after its callback stores the static session do profile updates and score
 * submissions reach the service. Leaderboard reads fall back to local scores when there is no
 * board for the arena, no session or a service error.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Game Up API Handler
/// </summary> 
public class GameUpAPIHandler : MonoBehaviour 
{
	/// <summary>
	/// The same type sends tags with each score and converts them back from board entries and
	/// ranks.
	/// </summary>
	private class Scoretags
    {
		public int Character { get; set; }
		public int Altitude { get; set; }
		public int Time { get; set; }
	}

	/// <summary>
	/// Null until a login or registration callback for the latest Init succeeds; service calls
	/// below are skipped or fall back while it is null.
	/// </summary>
	private static GameUp.SessionClient sessionClient;
	/// <summary>
	/// Email of the most recent Init request; callbacks compare against it, so a late reply to an
	/// earlier Init cannot replace the session.
	/// </summary>
	private static string currentEmail;
	
	/// <summary>
	/// Initialize.
	/// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	private static void Initialize()
    {
        if (Debug.isDebugBuild)
            GameUp.Client.ApiKey = "YOUR_GAMEUP_DEBUG_API_KEY";
        else {
			if (CannonFlightApp.IsLiteVersion)
				GameUp.Client.ApiKey = "YOUR_GAMEUP_LITE_API_KEY";
			else
				GameUp.Client.ApiKey = "YOUR_GAMEUP_RELEASE_API_KEY";
		}
		
		GameProgress.HighscoreAddHook += GameProgress_HighscoreAddHook;
		GameProgress.HighscoreGetHook += GameProgress_HighscoreGetHook;
	}

	private static void GameUp_HandleError(int code, string reason)
    {
		if (Debug.isDebugBuild)
			Debug.LogError("[GameUpAPIHandler] Error: " + code + ", " + reason);
    }

	public static void Init(UserProfile profile)
    {
		// Cleared first, so until the new login answers, scores are not submitted and reads use
		// the local fallback.
		sessionClient = null;
		currentEmail = null;

		string email = GameProgress.GetVariable<string>("GameUpEmail", null, SaveDepth.Slot);
		string password = GameProgress.GetVariable<string>("GameUpPass", null, SaveDepth.Slot);
		
		if(string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
        {
			// With no saved credentials in this slot, builds a unique address from the stored
			// device ID, the current time and the profile index, and uses a random GUID as the
			// password.
			string UniqueID = PlayerPrefs.GetString("UniqueID", "UnityError") + DateTime.Now.ToFileTimeUtc().ToString();
			email = profile.Index + "_" + UniqueID + "@player-accounts.example";
			password = Guid.NewGuid().ToString();
			
			currentEmail = email;
			
			if(Debug.isDebugBuild)
				Debug.LogError("GameUpAPIHandler: Creating new account: " + email);
			
			GameUp.Client.CreateEmailAccount(email, password, password, "anon", delegate(GameUp.SessionClient session) 
			{
				if (email == currentEmail)
				{
					if (Debug.isDebugBuild)
						Debug.Log("[GameUpAPIHandler] User registered");
					
					// Credentials are saved only after registration succeeds, so after a failed
					// attempt the slot stays empty and the next Init registers with a fresh
					// address.
					GameProgress.SetVariable("GameUpEmail", email, SaveDepth.Slot);
					GameProgress.SetVariable("GameUpPass", password, SaveDepth.Slot);
					
					sessionClient = session;
					
					// Pushes the current profile as soon as a session exists, because updates made
					// before this point were skipped.
					if (UserProfile.Current != null)
						HandleProfileUpdated(UserProfile.Current);
				}
			}, 
			GameUp_HandleError);
			return;
		}
        else
        {
			currentEmail = email;
			
			GameUp.Client.LoginEmail(email, password, delegate(GameUp.SessionClient session) 
			{
				if (email == currentEmail)
				{
					if (Debug.isDebugBuild)
						Debug.Log("[GameUpAPIHandler] Logged in");
					
					sessionClient = session;
					
					if (UserProfile.Current != null)
						HandleProfileUpdated(UserProfile.Current);
				}
			}, 
			GameUp_HandleError);
		}
    }
	
	public static void HandleProfileUpdated(UserProfile profile)
    {
		if(sessionClient != null)
        {
			Dictionary<string, string> dict = new Dictionary<string, string>();
			
			var name = profile.Name;
			var email = profile.Email;

			dict.Add("name", name);
			dict.Add("email", email);

			sessionClient.StoragePut("profile_info", dict, delegate()
            {
				if(Debug.isDebugBuild)
					Debug.Log("[GameUpAPIHandler] User info updated");
			}, GameUp_HandleError);

			// The nickname is cleaned separately from the stored name. Spaces become underscores,
			// and names under 3 characters are replaced by Anon plus a number from 10000 to 99998,
			// since an int Range excludes its upper bound. Names over 32 characters are cut to 32.
			// For example, Al becomes something like Anon48213.
			name = profile.Name.Replace(" ", "_");

			if(name.Length < 3)
            {
				name = "Anon" + UnityEngine.Random.Range(10000, 99999);
            }
            else if(name.Length > 32)
            {
				name = name.Substring(0, 32);
            }

			sessionClient.UpdateGamer(name, delegate()
			{
				if(Debug.isDebugBuild)
					Debug.Log("[GameUpAPIHandler] User NickName updated");
			}, GameUp_HandleError);
        }
	}
	
	/// <summary>
	/// Matches the arena type against enum names; any other type yields an empty string, which the
	/// get hook treats as having no online board.
	/// </summary>
	private static string GetLeaderboardID(string type)
    {
		if (Debug.isDebugBuild)
        {
			if(type == CF_GameArenas.SpanishArena.ToString())
				return "YOUR_DEBUG_SPANISH_ARENA_LEADERBOARD_ID";
			else if(type == CF_GameArenas.BlackForest.ToString())
				return "YOUR_DEBUG_BLACK_FOREST_LEADERBOARD_ID";
			else if(type == CF_GameArenas.SwissAlps.ToString())
				return "YOUR_DEBUG_SWISS_ALPS_LEADERBOARD_ID";
			else if(type == CF_GameArenas.Paris.ToString())
				return "YOUR_DEBUG_PARIS_LEADERBOARD_ID";
		}
        else if (CannonFlightApp.IsLiteVersion)
        {
			if(type == CF_GameArenas.SpanishArena.ToString())
				return "YOUR_LITE_SPANISH_ARENA_LEADERBOARD_ID";
			else if(type == CF_GameArenas.BlackForest.ToString())
				return "YOUR_LITE_BLACK_FOREST_LEADERBOARD_ID";
			else if(type == CF_GameArenas.SwissAlps.ToString())
				return "YOUR_LITE_SWISS_ALPS_LEADERBOARD_ID";
			else if(type == CF_GameArenas.Paris.ToString())
				return "YOUR_LITE_PARIS_LEADERBOARD_ID";
		}
        else
        {
			if(type == CF_GameArenas.SpanishArena.ToString())
				return "YOUR_RELEASE_SPANISH_ARENA_LEADERBOARD_ID";
			else if(type == CF_GameArenas.BlackForest.ToString())
				return "YOUR_RELEASE_BLACK_FOREST_LEADERBOARD_ID";
			else if(type == CF_GameArenas.SwissAlps.ToString())
				return "YOUR_RELEASE_SWISS_ALPS_LEADERBOARD_ID";
			else if(type == CF_GameArenas.Paris.ToString())
				return "YOUR_RELEASE_PARIS_LEADERBOARD_ID";
        }

		return string.Empty;
	}
	
	private static bool GameProgress_HighscoreAddHook(GPHighscore score, string type)
    {
		// Skips submission when the email is empty or 4 characters or fewer; this path, the
		// no-session path and a sent score all return true.
		if(string.IsNullOrEmpty(UserProfile.Current.Email) || UserProfile.Current.Email.Length <= 4)
        {
			if(Application.isEditor)
				Debug.LogWarning("[GameUpAPIHandler] Score is not submitted to API due to missing / invalid email address");
			
			return true;
		}
		
		if(sessionClient != null)
        {
			string leaderboardID = GetLeaderboardID(type);
			
			Scoretags scoreTags = new Scoretags();
			// The time, char and alt entries must hold integer text, since int.Parse throws
			// otherwise.
			scoreTags.Time = int.Parse(score["time"]);
			scoreTags.Character = int.Parse(score["char"]);
			scoreTags.Altitude = int.Parse(score["alt"]);
			
			sessionClient.UpdateLeaderboard(leaderboardID, score.score, scoreTags, delegate(GameUp.Rank rank)
			{
				Debug.Log("LB updated: " + type + " : " + leaderboardID + " rank: " + rank.BestRank + " : " + rank.Ranking);
			},GameUp_HandleError);
		}
		
		return true;
	}
	
	private static void GameProgress_HighscoreGetHook(int start, int count, string type, GameProgress.HighscoresDelegate onSuccess, GameProgress.ErrorDelegate onError, GPHighscore[] localHighscores)
	{
		string leaderboardID = GetLeaderboardID(type);
		
		// No online board: the player's own row first (the best local score, or a -1 placeholder),
		// then the local scores.
		if(string.IsNullOrEmpty(leaderboardID))
		{
			// Uses the best local score as the player's row, or a -1 row if there are none. The
			// result is that row followed by all local scores.
			GPHighscore self = localHighscores.Length > 0 ? localHighscores[0] : new GPHighscore { score = -1, rank = -1 };
			
			if(UserProfile.Current != null)
				self["name"] = UserProfile.Current.Name;
			
			onSuccess(start, new GPHighscore[] { self }.Concat(localHighscores).ToArray());
			return;
		}
		
		// Used both for service errors and for a missing session. It reports the error, then
		// returns only the player's row with rank -1 and start -1. When the player has local
		// scores, the first local score object is renamed and re-ranked in place.
		GameUp.Client.ErrorCallback onErrorAPI = delegate(int code, string reason)
        {
			if(onError != null)
				onError(code, reason);
			
			if(onSuccess != null)
			{
				GPHighscore localHighscore = null;
				
				if(localHighscores.Length > 0)
					localHighscore = localHighscores[0];
				else
				{
					localHighscore = new GPHighscore();
					localHighscore.score = -1;
					
					if(UserProfile.Current != null)
						localHighscore["name"] = UserProfile.Current.Name;
				}
				
				if(UserProfile.Current != null)
					localHighscore["name"] = UserProfile.Current.Name;

				localHighscore.rank = -1;
				onSuccess(-1, new GPHighscore[] { localHighscore });
			}
		};
		
		if(sessionClient == null)
        {
			onErrorAPI(0, string.Empty);
			return;
		}
		
		// Requests 10 to 50 rows (5 becomes 10, 80 becomes 50) and never a negative offset.
		count = Mathf.Clamp(count, 10, 50);
		start = Mathf.Max(0, start);
		
		sessionClient.LeaderboardAndRank(leaderboardID, true, count, start, delegate (GameUp.LeaderboardAndRank response)
		{
			if (onSuccess != null && response != null && response.Leaderboard != null)
			{
				var newHighscores = new List<GPHighscore>();
				
				if(response.Leaderboard.Entries != null)
				{
					foreach(GameUp.Leaderboard.Entry entry in response.Leaderboard.Entries)
					{
						GPHighscore highscore = new GPHighscore();
						// Rows default char, time and alt to 0, so every row has these keys even
						// when an entry carries no tags.
						highscore.rank = (int)entry.Rank;
						highscore.score = (int)entry.Score;
						highscore["name"] = entry.Name;
						highscore["char"] = "0";
						highscore["time"] = "0";
						highscore["alt"] = "0";
						
						var tags = entry.ConvertScoretags<Scoretags>();
						
						if(tags != null)
                        {
							highscore["char"] = tags.Character.ToString();
							highscore["time"] = tags.Time.ToString();

							highscore["alt"] = tags.Altitude.ToString();
						}

						newHighscores.Add(highscore);
					}
				}
				
				GPHighscore self = new GPHighscore();
				
				// The player's row comes from the service rank when present. Otherwise it comes
				// from the best local score, or a -1 placeholder, with rank -1.
				if(response.Rank != null)
				{
					self.rank = (int)response.Rank.Ranking;
					self.score = (int)response.Rank.Score;
					self["name"] = UserProfile.Current.Name;
					self["char"] = "0";
					self["time"] = "0";
					self["alt"] = "0";

					var tags = response.Rank.ConvertScoretags<Scoretags>();
					
					if(tags != null)
                    {
						self["char"] = tags.Character.ToString();
						self["time"] = tags.Time.ToString();
						self["alt"] = tags.Altitude.ToString();
					}
				}
				else
				{
					if(localHighscores.Length > 0)
						self = localHighscores[0];
					else
                    {
						self = new GPHighscore();
						self.score = -1;
						self["name"] = UserProfile.Current.Name;
						self["char"] = "0";
						self["time"] = "0";
						self["alt"] = "0";
					}
					
					self["name"] = UserProfile.Current.Name;
					self.rank = -1;
				}
				
				// The player's row goes first, ahead of the board entries, as in the no-board
				// path.
				newHighscores.Insert(0, self);
				
				onSuccess(start, newHighscores.ToArray());
			}
		}, onErrorAPI);
	}
}
