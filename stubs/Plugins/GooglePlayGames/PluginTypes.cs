// Stand-in for the Google Play Games plugin types that src/GooglePlayGames/GPG_BasicApi.cs names, and the plugin
// namespaces it imports: empty declarations only, so that fragment of the plugin compiles as it is. Nothing calls them.
namespace GooglePlayGames.OurUtils
{
}

namespace GooglePlayGames.Native
{
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public class PlayerStats
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class PendingResult<R>
	{
	}

	public class GoogleApiClient
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
