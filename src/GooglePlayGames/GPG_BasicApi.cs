/*
 * Declares types only, with no behavior: two internal interfaces and a progress delegate for the
 * play-games client, four basic API enums and an invitation delegate, two leaderboard id constants
 * in the global namespace, Java-style result and stats interfaces, and four analytics enums. Each
 * namespace block stands alone, and nothing here calls anything else.
 */
using UnityEngine;
using System;
using GooglePlayGames.OurUtils;

using GooglePlayGames.Native;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    /// <summary>
    /// Implementers build the platform configuration and a token client for a player id. They
    /// return player stats through a callback that carries a status code, not as a return value.
    /// </summary>
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration();
        TokenClient CreateTokenClient(string playerId, bool reset);
        /// <summary>
        /// The API client is passed as a raw native pointer, so the caller must keep it valid until
        /// the callback runs.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, System.Action<CommonStatusCodes, PlayerStats> callback);
    }

    /// <summary>
    /// Email comes in two forms: a direct return, and a callback overload that also reports a
    /// status code. The id token is only delivered through its callback.
    /// </summary>
    internal interface TokenClient
    {
        void SetRationale(string rationale);

        string GetEmail();


        string GetAccessToken();
        void GetIdToken(string serverClientId, System.Action<string> idTokenCallback);

        void GetEmail(System.Action<CommonStatusCodes, string> callback);
    }

    /// <summary>
    /// A delegate that handles the report progress.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Every enum in this block has explicit numbers, so reordering members does not change their
    /// values.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }
    /// <summary>
    /// These enums start at 1, so default(LeaderboardCollection) or an unset field is 0, which
    /// matches no named member.
    /// </summary>
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
/// <summary>
/// Declared outside any namespace, so these leaderboard id strings are reachable without a using
/// directive.
/// </summary>
public static class AndroidGPGSConstants
{
    public const string leaderboard_outofbrakestripmeter = "LEADERBOARD_TRIPMETER_ID_PLACEHOLDER";
    public const string leaderboard_outofbrakesspeedmeter = "LEADERBOARD_SPEEDMETER_ID_PLACEHOLDER";
}
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
    /// <summary>
    /// The constraint limits R to types that expose getStatus(), so a handler can check status
    /// inside onResult.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
    /// <summary>
    /// Extends Result, so a loaded stats result carries both a status and the stats object.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        PlayerStats getPlayerStats();
    }
}

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Each of these enums begins with Undefined, which takes the implicit value 0 and is therefore
    /// the default of an unset field.
    /// </summary>
    public enum GAGender
    {
        Undefined,
        male,
        female
    }

    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    }

    public enum GAErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
