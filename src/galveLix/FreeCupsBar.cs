/*
 * Shows the free-gift notification in a state chosen by getGiftDelaySec: a countdown while the
 * delay is positive, a ready message at exactly zero, and closing when negative.
 * onSessionUpdateTimer redraws that state. open calls it once and starts a 1-second Timer only if
 * a delay remains, and each tick redraws again. The timer is created in OnEnable and torn down in
 * OnDisable, so each enable builds a fresh one. The Yes button opens the market on its cups state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using branoren;

namespace galveLix
{	
	public class FreeCupsBar : NotificationBar
	{
		private Transform stateDelayTransform;
		private Transform stateReadyTransform;

		private Timer _sessionUpdateTimer;

		public FreeCupsBar ()
		{}


		/// <summary>
		/// The null default lets open call this directly as well as from the timer event.
		/// </summary>
		void onSessionUpdateTimer (CustomEvent customEvent = null) {
			int seconds = SettingManager.instance.getGiftDelaySec ();

			if (seconds > 0) {
				stateDelayTransform.gameObject.SetActive (true);
				stateReadyTransform.gameObject.SetActive (false);
				
				Transform amountTransform = stateDelayTransform.FindChild ("AmountText");
				Transform textTransform = stateDelayTransform.FindChild ("Text");
				Text delayText = amountTransform.GetComponent<Text> ();
				Text messageText = textTransform.GetComponent<Text> ();
				
				var span = TimeSpan.FromSeconds (seconds);
				string text = LocaleManager.getString ("notification_free_gift_delay");
				text = string.Format(text, "");
				
				messageText.text = text;
				// TimeSpan prints hours, minutes and seconds; for example, 3725 seconds shows as
				// 01:02:05.
				delayText.text = span.ToString ();
			} else if (seconds == 0) {
				stateDelayTransform.gameObject.SetActive (false);
				stateReadyTransform.gameObject.SetActive (true);
				
				Transform textTransform = stateReadyTransform.FindChild ("Text");
				Text readyText = textTransform.GetComponent<Text> ();
				readyText.text = LocaleManager.getString ("notification_free_gift_ready");
			} else {
				close ();
			}
		}
		
		public override bool patternScrollerEnabled {
			set {
				base.patternScrollerEnabled = value;

				// On the first OnEnable the base call runs this setter before stateReadyTransform
				// is found, so the bevel is only toggled on later enables.
				if (stateReadyTransform) {
					Transform buttonTransform = stateReadyTransform.FindChild ("YesButton");
					Transform bevelTransform = buttonTransform.FindChild ("Bevel");
					bevelTransform.gameObject.SetActive (value);
				}
			}
		}
		
		public void yesButtonClick () {
			if (!invalidateEvent ()) {
				return;
			}

			mainMenu.buttonClick.Play ();
			mainMenu.openPanel (mainMenu.marketPanel, MarketController.STATE_CUPS);

			AnalyticsDecorator.instance.freeCupsButtonClick ();
		}
		
		public override void open (float delay = 0, System.Collections.Generic.Dictionary<string, object> data = null) {
			base.open (delay, data);

			onSessionUpdateTimer ();

			int seconds = SettingManager.instance.getGiftDelaySec ();
			if (seconds > 0) {
				_sessionUpdateTimer.start ();
			}
		}
		
		public override void OnEnable ()
		{
			base.OnEnable ();
			stateDelayTransform = layoutTransform.FindChild ("StateDelay");
			stateReadyTransform = layoutTransform.FindChild ("StateReady");

			// OnDisable nulls the timer, so this creates a new one on every enable after a
			// disable.
			if (_sessionUpdateTimer == null) {
				_sessionUpdateTimer = new Timer (1000, 0);		
				_sessionUpdateTimer.addEventListener ("timer", onSessionUpdateTimer);
			}
		}

		public void OnDisable ()
		{
			if (_sessionUpdateTimer != null) {
				_sessionUpdateTimer.removeEventListener ("timer", onSessionUpdateTimer);			
				_sessionUpdateTimer.stop ();
				_sessionUpdateTimer = null;
			}
		}
	}
}
