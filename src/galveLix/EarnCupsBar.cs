using UnityEngine;
using UnityEngine.UI;
using System;
using branoren;

namespace galveLix
{	
	public class EarnCupsBar : NotificationBar
	{
		private Transform stateEarnTransform;
		private Transform stateEarnedTransform;

		private bool _isPlayerReward = false;
		private Timer _adDelayTimer;
		
		public EarnCupsBar ()
		{}
		
		public override bool patternScrollerEnabled {
			set {
				base.patternScrollerEnabled = value;
				
				if (stateEarnTransform) {
					Transform buttonTransform = stateEarnTransform.FindChild ("YesButton");
					Transform bevelTransform = buttonTransform.FindChild ("Bevel");
					bevelTransform.gameObject.SetActive (value);
				}
			}
		}
		
		public bool isPlayerReward {
			get { return _isPlayerReward; }
			set { _isPlayerReward = value; }
		}
		
		public void yesButtonClick () {
			if (!invalidateEvent ()) {
				return;
			}
			
			mainMenu.buttonClick.Play ();
			
			if (_adDelayTimer == null) {
				mainMenu.settingsPanel.silence.TransitionTo (0.5f);
				_adDelayTimer = new Timer (500, 1);
				_adDelayTimer.addEventListener ("timerComplete", onAdsDelayComplete);
				_adDelayTimer.start ();
			}
			
			mainMenu.notifications.hide ();

			#if UNITY_WEBGL
			WebGLPluginJS.showAppNext();
			#endif
		}
		
		private void onAdsDelayComplete (CustomEvent customEvent) {
			_adDelayTimer = null;
			Console.trace ("AdsDecorator.instance.isAvailable = " + AdsSonicDecorator.instance.isAvailable);
			
			if (AdsSonicDecorator.instance.isAvailable) {
				AnalyticsDecorator.instance.startAds ();
				AdsSonicDecorator.instance.onCompleteEvent += onAdsComplete;
				AdsSonicDecorator.instance.show ();
			} else {
				onAdsComplete (false);
			}
		}
		
		// Callback after ads.
		private void onAdsComplete (bool isRewarded) {
			Console.trace ("EarnCupsBar::onAdsComplete(): isRewarded=" + isRewarded);

			AdsSonicDecorator.instance.onCompleteEvent -= onAdsComplete;
			
			if (isRewarded) {
				Console.warning ("Get Free Cups!");
				
				SettingManager.instance.cups += SettingManager.instance.getAdsReward ();
				AnalyticsDecorator.instance.sourceCups (SettingManager.instance.getAdsReward (), "Ads");
				mainMenu.notifications.show (true);
			} else {
				mainMenu.notifications.restore ();
			}

			mainMenu.settingsPanel.applyState ();
		}
		
		public override void open (float delay = 0, System.Collections.Generic.Dictionary<string, object> data = null) {
			base.open (delay, data);
			
			if (_isPlayerReward) {
				stateEarnTransform.gameObject.SetActive (false);
				stateEarnedTransform.gameObject.SetActive (true);
				
				Transform amountTransform = stateEarnedTransform.FindChild ("AmountText");
				Transform textTransform = stateEarnedTransform.FindChild ("Text");
				Text cupsText = amountTransform.GetComponent<Text> ();
				Text messageText = textTransform.GetComponent<Text> ();
				
				string str = LocaleManager.getString ("notification_earned_gift");
				str = string.Format (str, "");
				
				cupsText.text = "" + SettingManager.instance.getAdsReward ();
				messageText.text = str;
			}
			else {
				stateEarnTransform.gameObject.SetActive (true);
				stateEarnedTransform.gameObject.SetActive (false);
				
				Transform textTransform = stateEarnTransform.FindChild ("Text");
				Text messageText = textTransform.GetComponent<Text> ();
				messageText.text = LocaleManager.getString ("notification_earn_gift");
			}
		}
		
		public override void updateLocale () 
		{}
		
		public override void OnEnable ()
		{
			base.OnEnable ();
			
			stateEarnTransform = layoutTransform.FindChild ("StateEarn");
			stateEarnedTransform = layoutTransform.FindChild ("StateEarned");
		}
		
	}
}
