/*
 * Wraps the Unity social API over the Play Games platform for sign-in, friends, a friends-only
 * distance leaderboard, score reporting and incremental achievements. authenticate activates the
 * platform, restores the best values from PlayerPrefs and starts a callback chain. Sign-in success
 * loads friends, and a successful friend load loads the leaderboard, whose scores
 * getOvertakingFriend then searches. reportDistance and reportSpeed persist and submit only new
 * records. The lazily created singleton means all callers share these fields and caches.
 */
using galveLix;
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace galveLix {
    public class SocialDecorator {
        private static SocialDecorator _instance = null;

        /// <summary>
        /// Divides by 5 overall: 1234.5 becomes 123450 / 500 = 246.9, truncated toward zero to 246.
        /// </summary>
        public static long convertDistanceToScore(float distance) {
            return (long)(distance * 100 / 500);
        }

        /// <summary>
        /// Reverses convertDistanceToScore except for the lost fraction: 246 gives 2.46 * 500 =
        /// 1230, not 1234.5.
        /// </summary>
        public static float convertScoreToDistance(long score) {
            return (score / 100f) * 500;
        }

        /// <summary>
        /// Keeps two decimal places: 12.345 becomes 1234.5, truncated to 1234, which
        /// convertScoreToSpeed turns back into 12.34.
        /// </summary>
        public static long convertSpeedToScore(float speed) {
            return (long)(speed * 100);
        }

        public static float convertScoreToSpeed(long score) {
            return (score / 100f);
        }

        /// <summary>
        /// Created on first access; the private constructor makes this the only way to reach the
        /// shared instance.
        /// </summary>
        public static SocialDecorator instance {
            get {
                if (_instance == null) {
                    _instance = new SocialDecorator();
                }
                return _instance;
            }
        }

        private readonly AchievementData[] _achievements = new AchievementData[] {
        };

        private Dictionary<string, IAchievement> _achievementDict = new Dictionary<string, IAchievement>();
        /// <summary>
        /// Friend profiles keyed by user id, replaced wholesale on each successful friend load so
        /// removed friends drop out.
        /// </summary>
        private Dictionary<string, IUserProfile> _userProfileDict = new Dictionary<string, IUserProfile>();
        /// <summary>
        /// Starts empty, so getOvertakingFriend returns null until a leaderboard load succeeds.
        /// </summary>
        private List<IScore> _tripLeaderboardList = new List<IScore>();
        private ILeaderboard _tripMeterBoard;

        /// <summary>
        /// Nothing in this class writes distance or speed; the *Top fields hold the bests and
        /// mirror PlayerPrefs.
        /// </summary>
        public long distance;
        public long distanceTop;
        public long speed;
        public long speedTop;

        private SocialDecorator() {

        }

        public bool isAuthenticated {
            get { return Social.localUser.authenticated; }
        }

        public void authenticate() {
            Console.trace("SocialDecorator::authenticate()");

            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();

            // Bests are read from PlayerPrefs only while still zero, so values already held in
            // memory take precedence.
            if (this.distanceTop == 0 && PlayerPrefs.HasKey("score_top")) {
                this.distanceTop = PlayerPrefs.GetInt("score_top");
            }

            if (this.speedTop == 0 && PlayerPrefs.HasKey("speed_top")) {
                this.speedTop = PlayerPrefs.GetInt("speed_top");
            }

            Console.trace("distance_top: " + this.distanceTop);
            Console.trace("speed_top: " + this.speedTop);

            Social.localUser.Authenticate(onProcessAuthentication);
        }

        private void onProcessAuthentication(bool success) {
            Console.trace("onProcessAuthentication: " + success + ", " + Social.localUser.userName);
            if (success) {
                loadFriends();
            }
        }

        public void loadFriends() {
            if (Social.localUser.authenticated) {
                // Loading runs only on Android and iOS; elsewhere the chain stops and the caches
                // keep their contents.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                    Social.localUser.LoadFriends(onLoadFriendsComplete);
                }
            }
        }

        private void onLoadFriendsComplete(bool success) {
            Console.trace("onLoadFriendsComplete: " + success);
            if (success) {
                _userProfileDict = new Dictionary<string, IUserProfile>();
                IUserProfile[] friends = Social.localUser.friends;
                Console.trace("friends.Length: " + friends.Length);
                foreach (IUserProfile user in friends) {
                    Console.trace("loaded user.id=" + user.id + " - " + user.userName);
                    _userProfileDict.Add(user.id, user);
                }
                // The leaderboard is loaded only after friends are known, because its user filter
                // is built from the friends list.
                loadLeaderboard();
            }
        }

        public void loadLeaderboard() {
            Console.trace("loadLeaderboard()");
            if (Social.localUser.authenticated) {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                    IUserProfile[] friends = Social.localUser.friends;

                    // One slot per friend plus a last slot for the local user, so the player's own
                    // score is included: three friends give four ids.
                    var userIds = new string[friends.Length + 1];

                    for (int i = 0; i < friends.Length; i++) {
                        userIds[i] = friends[i].id;
                    }
                    userIds[userIds.Length - 1] = Social.localUser.id;
                    var userIdsBuffer = string.Empty;
                    for (var i = 0; i < userIds.Length; i++) {
                        userIdsBuffer += userIds[i] + ",";
                    }
                    Console.trace("userIds: " + userIdsBuffer);

                    // A new leaderboard is created on every call; onLeaderboardLoadComplete reads
                    // whichever one was assigned last.
                    _tripMeterBoard = Social.CreateLeaderboard();
                    _tripMeterBoard.id = "YOUR_DISTANCE_LEADERBOARD_ID";
                    _tripMeterBoard.SetUserFilter(userIds);
                    _tripMeterBoard.LoadScores(onLeaderboardLoadComplete);
                }
            }
        }

        /// <summary>
        /// Converts the distance with convertDistanceToScore and returns the nearest score strictly
        /// below it. minDistance starts at the converted value, so only positive scores qualify.
        /// Example: 1000 gives 200; among 250, 190 and 150, 190 leaves the smallest gap of 10 and
        /// is returned. Returns null when nothing qualifies.
        /// </summary>
        public IScore getOvertakingFriend(float distance) {
            long lastDistance = SocialDecorator.convertDistanceToScore(distance);
            long minDistance = SocialDecorator.convertDistanceToScore(distance);
            int index = -1;
            for (var i = 0; i < _tripLeaderboardList.Count; i++) {
                IScore score = _tripLeaderboardList[i];
                if (score.value < lastDistance && lastDistance - score.value < minDistance) {
                    minDistance = lastDistance - score.value;
                    index = i;
                }
            }
            if (index != -1) {
                return _tripLeaderboardList[index];
            }
            return null;
        }

        private void onLeaderboardLoadComplete(bool success) {
            Console.trace("onLeaderboardLoadComplete: " + success);
            if (success) {
                IScore[] scores = _tripMeterBoard.scores;
                // A failed load keeps the previous list.
                _tripLeaderboardList = new List<IScore>(scores);
                Console.trace("scores.Length: " + scores.Length);
            }
        }
        
        /// <summary>
        /// Calls the Play Games platform directly, relying on authenticate having made it
        /// Social.Active; does nothing when signed out.
        /// </summary>
        public void reportProgress(string id) {
            if (Social.localUser.authenticated) {
                Console.trace("achievement.IncrementAchievement");
                (Social.Active as PlayGamesPlatform).IncrementAchievement(id, 1, onReportProgressComplete);
            }
        }

        private void onReportProgressComplete(bool success) {
            Console.trace("onReportProgressComplete(): " + success);
        }

        public void reportDistance() {
            Console.trace("reportDistance = " + distance);

            // Only a new best is stored and submitted. The PlayerPrefs write happens even when
            // signed out, so authenticate can restore it on a later launch.
            if (distance > distanceTop) {
                distanceTop = distance;
                PlayerPrefs.SetInt("score_top", (int)distanceTop);
                if (Social.localUser.authenticated) {
                    Social.ReportScore(distanceTop, "YOUR_DISTANCE_LEADERBOARD_ID", onReportScore);
                }
            }
        }

        private void onReportScore(bool result) {
            Console.trace("onReportScore(): " + result);
        }

        public void reportSpeed() {
            Console.trace("reportSpeed = " + speed);

            if (speed > speedTop) {
                speedTop = speed;
                PlayerPrefs.SetInt("speed_top", (int)speedTop);
                if (Social.localUser.authenticated) {
                    // Speed Leaderboard
                    Social.ReportScore(speedTop, "YOUR_SPEED_LEADERBOARD_ID", onReportSpeed);
                }
            }
        }

        private void onReportSpeed(bool result) {
            Console.trace("onReportSpeed(): " + result);
        }

        public IAchievement getAchievement(string id) {
            // The indexer throws KeyNotFoundException for an unknown id, whereas getUserProfile
            // returns null.
            return _achievementDict[id];
        }

        public IUserProfile getUserProfile(string id) {
            if (Social.localUser.id == id) {
                return Social.localUser;
            }
            else if (_userProfileDict.ContainsKey(id)) {
                return _userProfileDict[id];
            }
            else {
                return null;
            }
        }

        public AchievementData getAchievementData(string id) {
            for (var i = 0; i < _achievements.Length; i++) {
                AchievementData achievementData = _achievements[i];
                if (achievementData.id == id) {
                    return achievementData;
                }
            }
            return null;
        }

        /// <summary>
        /// One line per cached achievement, with its id, percent completed, completed flag and last
        /// reported date; empty string when none are cached.
        /// </summary>
        public override string ToString() {
            var results = string.Empty;
            foreach (KeyValuePair<string, IAchievement> entry in _achievementDict) {
                IAchievement achievement = entry.Value;
                results += achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
            }
            return results;
        }
    }
}
