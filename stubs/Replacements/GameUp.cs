// Stands in for the GameUp online service's client (not GameUp): accounts, storage and leaderboards kept in gameup.json in the folder
// GAMEUP_DIR names (default ~/.local/share/gameup-standin, one service for every player on this machine), read on each call and
// written on each change; answers at once, sends nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace GameUp
{
	public static class Client
	{
		public delegate void ErrorCallback(int status, string reason);
		public delegate void LoginCallback(SessionClient session);

		/// <summary>
		/// Only stored here, and no call in this stub reads it, whereas the real client sends the
		/// key with its requests.
		/// </summary>
		public static string ApiKey { get; set; }

		public static void CreateEmailAccount(string email, string password, string confirmPassword, string nickname, LoginCallback onLogin, ErrorCallback onError)
		{
			Service service = Service.Load();
			if (string.IsNullOrEmpty(email) || service.Accounts.ContainsKey(email))
				onError(409, "E-mail missing or already registered");
			else if (string.IsNullOrEmpty(password) || password != confirmPassword)
				onError(400, "Passwords missing or different");
			else
			{
				service.Accounts[email] = new Gamer { Password = password, Nickname = nickname };
				service.Save();
				onLogin(new SessionClient(email));
			}
		}

		public static void LoginEmail(string email, string password, LoginCallback onLogin, ErrorCallback onError)
		{
			Gamer gamer;
			if (email == null || !Service.Load().Accounts.TryGetValue(email, out gamer))
				onError(404, "Unknown e-mail");
			else if (gamer.Password != password)
				onError(401, "Wrong password");
			else
				onLogin(new SessionClient(email));
		}
	}

	// What the service keeps: accounts by e-mail and the boards by id, each list in arrival order, which breaks ties.
	internal class Service
	{
		public Dictionary<string, Gamer> Accounts = new Dictionary<string, Gamer>();
		public Dictionary<string, List<BoardScore>> Boards = new Dictionary<string, List<BoardScore>>();

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		static string FileName
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAMEUP_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "gameup-standin");
				Directory.CreateDirectory(dir);
				return Path.Combine(dir, "gameup.json");
			}
		}

		public static Service Load()
		{
			string file = FileName;
			return File.Exists(file) ? JsonSerializer.Deserialize<Service>(File.ReadAllText(file), options) : new Service();
		}

		public void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(this, options)); }
	}

	internal class Gamer
	{
		public string Password, Nickname;
		public Dictionary<string, Dictionary<string, string>> Storage = new Dictionary<string, Dictionary<string, string>>();
	}

	internal class BoardScore
	{
		public string Email;
		public long Score, BestRank;
		public Dictionary<string, string> Tags;
	}

	public class SessionClient
	{
		public delegate void SuccessCallback();
		public delegate void RankCallback(Rank rank);
		public delegate void LeaderboardAndRankCallback(GameUp.LeaderboardAndRank leaderboardAndRank);

		// The boards the service is set up with: the ids the game's handler names.
		static readonly HashSet<string> boardIds = new HashSet<string>();

		static SessionClient()
		{
			foreach (string build in new[] { "DEBUG", "LITE", "RELEASE" })
				foreach (string arena in new[] { "SPANISH_ARENA", "BLACK_FOREST", "SWISS_ALPS", "PARIS" })
					boardIds.Add("YOUR_" + build + "_" + arena + "_LEADERBOARD_ID");
		}

		readonly string email;

		internal SessionClient(string email) { this.email = email; }

		public void StoragePut(string key, Dictionary<string, string> value, SuccessCallback onSuccess, Client.ErrorCallback onError)
		{
			Service service = Service.Load();
			service.Accounts[email].Storage[key] = new Dictionary<string, string>(value);
			service.Save();
			onSuccess();
		}

		public void UpdateGamer(string nickname, SuccessCallback onSuccess, Client.ErrorCallback onError)
		{
			Service service = Service.Load();
			service.Accounts[email].Nickname = nickname;
			service.Save();
			onSuccess();
		}

		// Keeps the gamer's best score on the board, with the public properties of scoretags as its tags.
		public void UpdateLeaderboard<T>(string id, long score, T scoretags, RankCallback onRank, Client.ErrorCallback onError)
		{
			Service service = Service.Load();
			List<BoardScore> board = Board(service, id, onError);
			if (board == null)
				return;
			BoardScore own = board.Find(s => s.Email == email);
			if (own == null || score > own.Score)
			{
				board.Remove(own);
				own = new BoardScore { Email = email, Score = score, BestRank = own == null ? 0 : own.BestRank, Tags = Tags(scoretags) };
				board.Add(own);
			}
			Rank rank = RankOf(board, own);
			service.Save();
			onRank(rank);
		}

		// A page of the board by score (limit entries from offset) and the gamer's own rank, null without a score there.
		public void LeaderboardAndRank(string id, bool withScoretags, int limit, int offset, LeaderboardAndRankCallback onResult, Client.ErrorCallback onError)
		{
			Service service = Service.Load();
			List<BoardScore> board = Board(service, id, onError);
			if (board == null)
				return;
			Leaderboard.Entry[] entries = Sorted(board).Skip(offset).Take(limit).Select((s, i) => new Leaderboard.Entry
			{
				Rank = offset + i + 1, Score = s.Score, Name = service.Accounts[s.Email].Nickname, tags = withScoretags ? s.Tags : null
			}).ToArray();
			BoardScore own = board.Find(s => s.Email == email);
			onResult(new GameUp.LeaderboardAndRank { Leaderboard = new Leaderboard { Entries = entries }, Rank = own == null ? null : RankOf(board, own) });
		}

		static List<BoardScore> Board(Service service, string id, Client.ErrorCallback onError)
		{
			if (!boardIds.Contains(id))
			{
				onError(404, "Unknown leaderboard '" + id + "'");
				return null;
			}
			if (!service.Boards.ContainsKey(id))
				service.Boards[id] = new List<BoardScore>();
			return service.Boards[id];
		}

		static List<BoardScore> Sorted(List<BoardScore> board) { return board.OrderByDescending(s => s.Score).ToList(); }

		static Rank RankOf(List<BoardScore> board, BoardScore own)
		{
			long ranking = Sorted(board).IndexOf(own) + 1;
			own.BestRank = own.BestRank == 0 ? ranking : Math.Min(own.BestRank, ranking);
			return new Rank { Ranking = ranking, BestRank = own.BestRank, Score = own.Score, tags = own.Tags };
		}

		static Dictionary<string, string> Tags(object o)
		{
			if (o == null)
				return null;
			return o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
				.ToDictionary(p => p.Name, p => Convert.ToString(p.GetValue(o, null), CultureInfo.InvariantCulture));
		}
	}

	public abstract class Scoretagged
	{
		internal Dictionary<string, string> tags;

		// A new T with its public properties filled from the tags of the same name; default(T) when there are no tags.
		public T ConvertScoretags<T>() where T : new()
		{
			if (tags == null)
				return default(T);
			object t = new T();
			foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.CanWrite && tags.ContainsKey(p.Name))
					p.SetValue(t, Convert.ChangeType(tags[p.Name], p.PropertyType, CultureInfo.InvariantCulture), null);
			return (T)t;
		}
	}

	public class Rank : Scoretagged
	{
		public long Ranking { get; internal set; }
		public long BestRank { get; internal set; }
		public long Score { get; internal set; }
	}

	public class Leaderboard
	{
		public Entry[] Entries { get; internal set; }

		public class Entry : Scoretagged
		{
			public long Rank { get; internal set; }
			public long Score { get; internal set; }
			public string Name { get; internal set; }
		}
	}

	public class LeaderboardAndRank
	{
		public Leaderboard Leaderboard { get; internal set; }
		public Rank Rank { get; internal set; }
	}
}
