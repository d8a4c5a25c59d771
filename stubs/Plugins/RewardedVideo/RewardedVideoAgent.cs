// Stand-in for the third-party rewarded-video ads SDK that galveLix.AdsSonicDecorator wraps: after Init a video is
// ready; Show plays it and, on a later frame, reports it closed and watched to the end; then the next video is ready.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RewardedVideo
{
	public static class RewardedVideoAgent
	{
		private static bool _initialized;
		private static bool _available;
		private static bool _showing;
		private static bool _paused;

		// bool: rewarded (the video was watched to the end)
		public static event Action<bool> OnVideoClosed;
		// bool: a video is ready to show
		public static event Action<bool> OnAvailabilityChanged;

		public static void Init(string appKey)
		{
			Debug.Log("RewardedVideoAgent.Init(" + appKey + ")");
			_initialized = true;
			if (!_showing) setAvailable(true);
		}

		public static bool IsAvailable()
		{
			return _available;
		}

		public static void Show()
		{
			if (!_available)
			{
				Debug.Log("RewardedVideoAgent.Show(): no video ready" + (_initialized ? "" : " (not initialized)"));
				return;
			}
			Debug.Log("RewardedVideoAgent.Show(): playing video");
			_showing = true;
			setAvailable(false);
			PluginRunner.later(onVideoFinished);
		}

		public static void OnApplicationPause(bool paused)
		{
			_paused = paused;
			Debug.Log("RewardedVideoAgent.OnApplicationPause(" + paused + ")");
		}

		public static void ValidateIntegration()
		{
			Debug.Log("RewardedVideoAgent.ValidateIntegration(): stand-in SDK, initialized=" + _initialized + ", video ready=" + _available + ", paused=" + _paused);
		}

		private static void onVideoFinished()
		{
			_showing = false;
			Debug.Log("RewardedVideoAgent: video closed, watched to the end");
			if (OnVideoClosed != null) OnVideoClosed(true);
			setAvailable(true);
		}

		private static void setAvailable(bool value)
		{
			if (_available == value) return;
			_available = value;
			if (OnAvailabilityChanged != null) OnAvailabilityChanged(value);
		}
	}
}
