namespace GooglePlayGames
{
	using GooglePlayGames.Android;
	using GooglePlayGames.BasicApi;
	using GooglePlayGames.Native;
	using GooglePlayGames.OurUtils;
	using UnityEngine;
	using Logger = GooglePlayGames.OurUtils.Logger;


	/// <summary>
	/// Creates the IPlayGamesClient object. This acts as an intermediary between the
	/// external Play Games static API and the internal implementation of the client.
	/// </summary>
	internal class PlayGamesClientFactory
	{
		/// <summary>
		/// Gets the platform play games client.
		/// </summary>
		/// <returns>The platform play games client.</returns>
		/// <param name="config">Configuration.</param>
		internal static IPlayGamesClient
		GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
		{
			// The editor always gets a DummyClient so no native client is built; every other
			// platform gets a NativeClient over an AndroidClient, whatever the runtime platform.
			if (Application.isEditor)
			{
				Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
				return new DummyClient();
			}

			Logger.d("Creating Android IPlayGamesClient Client");
			return new NativeClient(config, new AndroidClient());
		}
	}
}
