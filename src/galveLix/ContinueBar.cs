/*
 * Offers two ways to continue a race: watching an ad or spending 15 cups. A countdown from 9 hides
 * the notifications when it runs out. The ad path plays a click, fades audio to the silence
 * snapshot and closes the bar. It then waits 500 ms on a one-shot Timer before asking
 * AdsSonicDecorator for an ad. onAdsComplete resumes the race only when the ad reports a reward,
 * and restores the audio state either way. The coin path deducts cups and continues at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using branoren;

namespace galveLix
{	
	public class ContinueBar : NotificationBar
	{
		private Transform _coinsButtonTransform;
		private Text _counterText;
		private InfoLine _infoLine;
		/// <summary>
		/// Non-null only while the 500 ms delay is pending, so repeated clicks cannot start a
		/// second delay; onAdsDelayComplete clears it.
		/// </summary>
		private Timer _adDelayTimer;
		private int _seconds;
		
		public ContinueBar ()
		{}
		
		public void adsButtonClick () 
		{
			// A click is ignored until Update has accumulated more than 0.65 s since the last
			// accepted one on this bar.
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

			close ();
			
			AnalyticsDecorator.instance.startAds ();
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
			Console.trace ("ContinueBar::onAdsComplete(): isRewarded=" + isRewarded);
			
			// Unsubscribe first so that later completions of the shared ad instance do not resume
			// this race again.
			AdsSonicDecorator.instance.onCompleteEvent -= onAdsComplete;
			
			if (isRewarded) {
				Console.warning ("Continue the Race!");
				
				GalveLix.instance.continueRace ();
			}
			
			mainMenu.settingsPanel.applyState ();
		}

		public void coinsButtonClick () 
		{
			if (!invalidateEvent ()) {
				return;
			}

			mainMenu.buttonClick.Play ();
			// The same 15 cups that open uses as the button's enable threshold and that the
			// analytics sink below reports.
			SettingManager.instance.cups -= 15;

			GalveLix.instance.continueRace ();

			close ();

			AnalyticsDecorator.instance.continueButtonClick ();
			AnalyticsDecorator.instance.sinkCups (15, "Boost", "Continue");
		}
		
		public override void open (float delay = 0, System.Collections.Generic.Dictionary<string, object> data = null)
		{
			base.open (delay, data);

			SettingManager.instance.isContinue = true;
			_coinsButtonTransform.GetComponent<Button> ().interactable = SettingManager.instance.cups >= 15;

			_seconds = 9;

			// Prevents a second repeating invoke when open runs during a countdown. The first call
			// happens at 0 s, so the counter shows 8 at once and reaches 0 about 8 s later.
			if (!IsInvoking ("timeInvoker")) {
				InvokeRepeating ("timeInvoker", 0f, 1f);
			}
		}

		private void timeInvoker() {
			_seconds -= 1;
			_counterText.text = "" + _seconds;
			
			if (_seconds <= 0) {
				CancelInvoke ("timeInvoker");
				
				mainMenu.notifications.hide ();
			}
		}
		
		public override void updateLocale ()
		{
		}

		public override void OnEnable ()
		{
			base.OnEnable ();

			_counterText = layoutTransform.FindChild ("CounterText").GetComponent<Text> ();
			_infoLine = layoutTransform.FindChild ("InfoLine").GetComponent<InfoLine> ();
			_infoLine.text = LocaleManager.getString ("continue_label");

			Transform buttonLayout = layoutTransform.FindChild ("Buttons");
			_coinsButtonTransform = buttonLayout.FindChild ("CoinsButton");
		}
		
	}
}
