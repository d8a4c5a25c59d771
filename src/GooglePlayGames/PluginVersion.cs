namespace GooglePlayGames
{
	/// <summary>
	/// Plugin version. This file is updated during build with the version number
	///   corresponding to the version being built.
	/// </summary>
	public class PluginVersion
	{
		/// <summary>
		/// Version key for cpp's version of the plugin (omits the 'v')
		/// </summary>
		public const string VersionKeyCPP = "00911";
		/// <summary>
		/// Version key for Unity5's version of the plugin (omits the 'v')
		/// </summary>
		public const string VersionKeyU5 = "00915";
		/// <summary>
		/// Version key for PlayGamesPlugin 27.1.0 patch (one less than the 'a')
		/// </summary>
		public const string VersionKey27Patch = "00927a";
		/// <summary>
		/// Version key for JarResolver release (omits the 'v' and last 'a' if present).
		/// </summary>
		public const string VersionKeyJarResolver = "00928";
		/// <summary>
		/// Version key NativeCRM migration release (omits the 'v' and last 'a' if present).
		/// </summary>
		public const string VersionKeyNativeCRM = "00930";
		/// <summary>
		/// Version key for StatsIntPlatform (Jni) -> (Android) release (one less than the 'a')
		/// </summary>
		public const string VersionKeyJNIStats = "00934";
		/// <summary>
		/// Version key for JarResolver DLL release (omits the 'v' and last 'a' if present).
		/// </summary>
		public const string VersionKeyJarResolverDLL = "00935";

		/// <summary>
		/// Version int for generating build scripts, etc.
		/// </summary>
		public const int VersionInt = 2358;
		/// <summary>
		/// The version.
		/// In case of version 0.9.36, this value would be 0.9.36.
		/// </summary>
		public const string VersionString = "0.9.36";
		/// <summary>
		/// The androidy version.
		/// In case of version 0.9.36, this value would be 00936.
		/// </summary>
		public const string VersionKey = "00936";

		/// <summary>
		/// Minimum google play services Core library version code.
		/// Note that this is the oldest version of "Core", which is the group ID for the client library,
		/// not the "game" module. We use the game module however.
		/// The game module released at the same time as this version will
		/// be the minimum version we will work with.
		/// It has a version code that is 0 on the end, however,
		/// since Google makes the version codes mirror the android SDK revision
		/// to place nice with SDK Manager.
		/// </summary>
		public const int MinGmsCoreVersionCode = 8487000;

		/// <summary>
		/// Play services version constraint. A "version expression" that is a concise representation of
		/// The minimum version of google play services we work with.
		/// </summary>
		public const string PlayServicesVersionConstraint = "9+";
	}
}
