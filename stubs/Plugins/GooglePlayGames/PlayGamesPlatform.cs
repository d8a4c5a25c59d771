// Stand-in for the Google Play Games plugin's GooglePlayGames.PlayGamesPlatform (the UnityEngine.Social platform):
// Activate makes it Social.Active; Authenticate signs in one local player who has no friends; ReportScore keeps the
// best score per leaderboard, and leaderboards load those scores back; IncrementAchievement keeps step counts;
// the leaderboard screen only logs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform _instance;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null) _instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			log("Activate: PlayGamesPlatform is now Social.Active");
			Social.Active = Instance;
			return Instance;
		}

		private static void log(string message)
		{
			if (DebugLogEnabled) Debug.Log("PlayGamesPlatform: " + message);
		}

		private readonly PlayGamesLocalUser _localUser;
		// best score per leaderboard id (of the one local player)
		private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
		// steps per incremental achievement id
		private readonly Dictionary<string, int> _achievementSteps = new Dictionary<string, int>();

		private PlayGamesPlatform()
		{
			_localUser = new PlayGamesLocalUser(this);
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		/// <summary>
		/// Succeeds at once and ignores user in this stub; the plugin signs in through Google Play,
		/// which can fail.
		/// </summary>
		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			_localUser.signIn();
			log("Authenticate: signed in as " + _localUser.userName + " (" + _localUser.id + ")");
			if (callback != null) callback(true);
		}

		public void LoadFriends(ILocalUser user, Action<bool> callback)
		{
			// The friends list is always empty here, unlike the plugin, which loads it from Google
			// Play.
			log("LoadFriends: " + _localUser.friends.Length + " friends");
			if (callback != null) callback(_localUser.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!_localUser.authenticated)
			{
				log("ReportScore: not signed in");
				if (callback != null) callback(false);
				return;
			}
			long best;
			// Kept only in memory for this run, unlike the plugin, which submits the score to the
			// Google Play leaderboard.
			if (!_bestScores.TryGetValue(board, out best) || score > best) _bestScores[board] = score;
			log("ReportScore: " + score + " on " + board + ", best " + _bestScores[board]);
			if (callback != null) callback(true);
		}

		// the scores kept on a leaderboard: the local player's best, if any
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			List<IScore> scores = new List<IScore>();
			long best;
			// Only the local best can come back, unlike the plugin, which loads the board's scores
			// from the server.
			if (_localUser.authenticated && leaderboardID != null && _bestScores.TryGetValue(leaderboardID, out best))
			{
				scores.Add(new PlayGamesScore(_localUser.id, best));
			}
			log("LoadScores: " + scores.Count + " scores on " + leaderboardID);
			if (callback != null) callback(scores.ToArray());
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new PlayGamesLeaderboard(this);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (!_localUser.authenticated)
			{
				log("IncrementAchievement: not signed in");
				if (callback != null) callback(false);
				return;
			}
			int current;
			_achievementSteps.TryGetValue(achievementID, out current);
			_achievementSteps[achievementID] = current + steps;
			log("IncrementAchievement: " + achievementID + " +" + steps + " = " + _achievementSteps[achievementID]);
			if (callback != null) callback(true);
		}

		/// <summary>
		/// Only logs the kept bests, unlike the plugin, which opens the leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			string text = "PlayGamesPlatform.ShowLeaderboardUI:";
			foreach (KeyValuePair<string, long> entry in _bestScores) text += " " + entry.Key + "=" + entry.Value;
			Debug.Log(text);
		}
	}

	// The one local player: signed in by Authenticate, no friends.
	internal class PlayGamesLocalUser : ILocalUser
	{
		private readonly PlayGamesPlatform _platform;
		private bool _authenticated;

		public PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			_platform = platform;
		}

		internal void signIn()
		{
			_authenticated = true;
		}

		public string id { get { return _authenticated ? "local_player" : string.Empty; } }
		public string userName { get { return _authenticated ? "Player" : string.Empty; } }
		public bool authenticated { get { return _authenticated; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }

		public void Authenticate(Action<bool> callback)
		{
			_platform.Authenticate(this, callback);
		}

		public void LoadFriends(Action<bool> callback)
		{
			_platform.LoadFriends(this, callback);
		}
	}

	internal class PlayGamesScore : IScore
	{
		public PlayGamesScore(string userID, long value)
		{
			this.userID = userID;
			this.value = value;
		}

		public string userID { get; private set; }
		public long value { get; set; }
	}

	internal class PlayGamesLeaderboard : ILeaderboard
	{
		private readonly PlayGamesPlatform _platform;
		private string[] _userFilter;
		private IScore[] _scores = new IScore[0];

		public PlayGamesLeaderboard(PlayGamesPlatform platform)
		{
			_platform = platform;
		}

		public string id { get; set; }

		public IScore[] scores { get { return _scores; } }

		// only scores of these users are loaded (null or empty: everyone)
		public void SetUserFilter(string[] userIDs)
		{
			_userFilter = userIDs;
		}

		public void LoadScores(Action<bool> callback)
		{
			if (!_platform.localUser.authenticated)
			{
				if (callback != null) callback(false);
				return;
			}
			_platform.LoadScores(id, delegate(IScore[] loaded)
			{
				List<IScore> kept = new List<IScore>();
				foreach (IScore score in loaded)
				{
					if (_userFilter == null || _userFilter.Length == 0 || Array.IndexOf(_userFilter, score.userID) >= 0) kept.Add(score);
				}
				_scores = kept.ToArray();
				if (callback != null) callback(true);
			});
		}
	}
}
