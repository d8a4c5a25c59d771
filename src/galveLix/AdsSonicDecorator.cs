using System;
using RewardedVideo;

namespace galveLix
{
	/// <summary>
	/// The game's door to the rewarded-video service. Callers subscribe to onCompleteEvent before show();
	/// it is raised with true when the video was watched to the end (the reward is earned).
	/// </summary>
	public class AdsSonicDecorator
	{
		private static AdsSonicDecorator _instance = null;

		public static AdsSonicDecorator instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AdsSonicDecorator();
				}
				return _instance;
			}
		}

		private const string appKey = "YOUR_REWARDED_VIDEO_APP_KEY";

		public event Action<bool> onCompleteEvent;

		private AdsSonicDecorator()
		{
		}

		public void init()
		{
			Console.trace("AdsSonicDecorator::init()");
		}

		public void initRewardedVideo()
		{
			Console.trace("AdsSonicDecorator::initRewardedVideo()");

			RewardedVideoAgent.Init(appKey);
		}

		// Both the boot scene and the race add them; removing first keeps one subscription each.
		public void addListeners()
		{
			removeListeners();

			RewardedVideoAgent.OnVideoClosed += onVideoClosed;
			RewardedVideoAgent.OnAvailabilityChanged += onAvailabilityChanged;
		}

		public void removeListeners()
		{
			RewardedVideoAgent.OnVideoClosed -= onVideoClosed;
			RewardedVideoAgent.OnAvailabilityChanged -= onAvailabilityChanged;
		}

		public bool pause
		{
			set
			{
				RewardedVideoAgent.OnApplicationPause(value);
			}
		}

		public bool isAvailable
		{
			get
			{
				return RewardedVideoAgent.IsAvailable();
			}
		}

		public void show()
		{
			Console.trace("AdsSonicDecorator::show(): isAvailable=" + isAvailable);

			RewardedVideoAgent.Show();
		}

		public void validateIntegration()
		{
			RewardedVideoAgent.ValidateIntegration();
		}

		private void onVideoClosed(bool isRewarded)
		{
			Console.trace("AdsSonicDecorator::onVideoClosed(): isRewarded=" + isRewarded);

			if (onCompleteEvent != null)
			{
				onCompleteEvent(isRewarded);
			}
		}

		private void onAvailabilityChanged(bool available)
		{
			Console.trace("AdsSonicDecorator::onAvailabilityChanged(): available=" + available);
		}
	}
}
