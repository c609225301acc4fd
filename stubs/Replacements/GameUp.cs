// Stands in for the GameUp online service's client (not GameUp): accounts, storage and leaderboards kept in this process's memory; answers at once, sends nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace GameUp
{
	public static class Client
	{
		public delegate void ErrorCallback(int status, string reason);
		public delegate void LoginCallback(SessionClient session);

		public static string ApiKey { get; set; }

		internal static readonly Dictionary<string, Gamer> accounts = new Dictionary<string, Gamer>();

		public static void CreateEmailAccount(string email, string password, string confirmPassword, string nickname, LoginCallback onLogin, ErrorCallback onError)
		{
			if (string.IsNullOrEmpty(email) || accounts.ContainsKey(email))
				onError(409, "E-mail missing or already registered");
			else if (string.IsNullOrEmpty(password) || password != confirmPassword)
				onError(400, "Passwords missing or different");
			else
				onLogin(new SessionClient(accounts[email] = new Gamer { Password = password, Nickname = nickname }));
		}

		public static void LoginEmail(string email, string password, LoginCallback onLogin, ErrorCallback onError)
		{
			Gamer gamer;
			if (email == null || !accounts.TryGetValue(email, out gamer))
				onError(404, "Unknown e-mail");
			else if (gamer.Password != password)
				onError(401, "Wrong password");
			else
				onLogin(new SessionClient(gamer));
		}
	}

	internal class Gamer
	{
		public string Password, Nickname;
		public readonly Dictionary<string, Dictionary<string, string>> Storage = new Dictionary<string, Dictionary<string, string>>();
	}

	internal class BoardScore
	{
		public Gamer Gamer;
		public long Score, BestRank;
		public Dictionary<string, string> Tags;
	}

	public class SessionClient
	{
		public delegate void SuccessCallback();
		public delegate void RankCallback(Rank rank);
		public delegate void LeaderboardAndRankCallback(GameUp.LeaderboardAndRank leaderboardAndRank);

		// The boards the service is set up with: the ids the game's handler names. Each list keeps arrival order, which breaks ties.
		static readonly Dictionary<string, List<BoardScore>> boards = new Dictionary<string, List<BoardScore>>();

		static SessionClient()
		{
			foreach (string build in new[] { "DEBUG", "LITE", "RELEASE" })
				foreach (string arena in new[] { "SPANISH_ARENA", "BLACK_FOREST", "SWISS_ALPS", "PARIS" })
					boards["YOUR_" + build + "_" + arena + "_LEADERBOARD_ID"] = new List<BoardScore>();
		}

		readonly Gamer gamer;

		internal SessionClient(Gamer gamer) { this.gamer = gamer; }

		public void StoragePut(string key, Dictionary<string, string> value, SuccessCallback onSuccess, Client.ErrorCallback onError)
		{
			gamer.Storage[key] = new Dictionary<string, string>(value);
			onSuccess();
		}

		public void UpdateGamer(string nickname, SuccessCallback onSuccess, Client.ErrorCallback onError)
		{
			gamer.Nickname = nickname;
			onSuccess();
		}

		// Keeps the gamer's best score on the board, with the public properties of scoretags as its tags.
		public void UpdateLeaderboard<T>(string id, long score, T scoretags, RankCallback onRank, Client.ErrorCallback onError)
		{
			List<BoardScore> board = Board(id, onError);
			if (board == null)
				return;
			BoardScore own = board.Find(s => s.Gamer == gamer);
			if (own == null || score > own.Score)
			{
				board.Remove(own);
				own = new BoardScore { Gamer = gamer, Score = score, BestRank = own == null ? 0 : own.BestRank, Tags = Tags(scoretags) };
				board.Add(own);
			}
			onRank(RankOf(board, own));
		}

		// A page of the board by score (limit entries from offset) and the gamer's own rank, null without a score there.
		public void LeaderboardAndRank(string id, bool withScoretags, int limit, int offset, LeaderboardAndRankCallback onResult, Client.ErrorCallback onError)
		{
			List<BoardScore> board = Board(id, onError);
			if (board == null)
				return;
			Leaderboard.Entry[] entries = Sorted(board).Skip(offset).Take(limit).Select((s, i) => new Leaderboard.Entry
			{
				Rank = offset + i + 1, Score = s.Score, Name = s.Gamer.Nickname, tags = withScoretags ? s.Tags : null
			}).ToArray();
			BoardScore own = board.Find(s => s.Gamer == gamer);
			onResult(new GameUp.LeaderboardAndRank { Leaderboard = new Leaderboard { Entries = entries }, Rank = own == null ? null : RankOf(board, own) });
		}

		static List<BoardScore> Board(string id, Client.ErrorCallback onError)
		{
			List<BoardScore> board;
			if (!string.IsNullOrEmpty(id) && boards.TryGetValue(id, out board))
				return board;
			onError(404, "Unknown leaderboard '" + id + "'");
			return null;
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
