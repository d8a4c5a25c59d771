// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms interfaces. Social forwards to Social.Active,
// which a sign-in plugin replaces (PlayGamesPlatform.Activate); until then a platform with no sign-in service answers:
// the local user is never authenticated and every request answers false.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; set; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
		IScore[] scores { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	// the members UnityEngine.Social forwards to
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform _active;

		public static ISocialPlatform Active
		{
			get
			{
				if (_active == null) _active = new NoPlatform();
				return _active;
			}
			set { _active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		private class NoPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
			public ILeaderboard CreateLeaderboard() { return new NoLeaderboard(); }
			public void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: no social platform"); }

			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			/// <summary>
			/// Sign-in always fails here, whereas Unity's own local platform, used where no game
			/// service is active, authenticates the local user and answers true.
			/// </summary>
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
			public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }
			public bool authenticated { get { return false; } }
		}

		private class NoLeaderboard : ILeaderboard
		{
			public string id { get; set; }
			public void SetUserFilter(string[] userIDs) { }
			public void LoadScores(Action<bool> callback) { if (callback != null) callback(false); }
			public IScore[] scores { get { return new IScore[0]; } }
		}
	}
}
