/*
 * Rate-us notification bar. A yes click marks the bar complete, closes it and starts a one-shot
 * delay timer. When the timer fires, the game is flagged as rated, analytics is told, and the
 * store page is opened on Android or iOS; other platforms only get the flag and the analytics
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using branoren;

namespace galveLix
{
    public class RateUsBar : NotificationBar
    {
        private Timer _rateDelayTimer;

	    public RateUsBar()
        {
        }

        public override bool patternScrollerEnabled
        {
            set { 
                base.patternScrollerEnabled = value;
                if (layoutTransform) {
                    var yesButtonGO = layoutTransform.FindChild("YesButton");
                    var bevel = yesButtonGO.FindChild("Bevel");
                    bevel.gameObject.SetActive(value);
                }
            }
        }
 
        public void yesButtonClick()
        {
            if (!invalidateEvent()) return;

            mainMenu.buttonClick.Play();

            // The timer is created only once and never cleared, so repeated clicks cannot schedule
            // the rate action a second time.
            if (_rateDelayTimer == null) {
                _rateDelayTimer = new Timer(500, 1);
                _rateDelayTimer.addEventListener("timerComplete", onRateDelayComplete);
                _rateDelayTimer.start();
            }

            // Marking the bar complete makes Notifications.restore skip reopening it.
            _isComplete = true;
            close();
        }

        private void onRateDelayComplete(CustomEvent customEvent)
        {
            // Setting gameRated removes this bar from consideration in
            // Notifications.chooseFirstLine.
            SettingManager.instance.gameRated = true;
            AnalyticsDecorator.instance.rateUsButtonClick();

            if (Application.platform == RuntimePlatform.Android) {
                Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID");
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                Application.OpenURL("itms-apps://itunes.apple.com/app/out-of-brakes/idYOUR_APP_STORE_ID");
            }
        }

        public override void open(float delay = 0.0f, Dictionary<string, object> data = null)
        {
            base.open(delay, data);

            var txtGO = layoutTransform.FindChild("Text");
            Text txt = txtGO.GetComponent<Text>();
            txt.text = LocaleManager.getString("notification_rate_us");
        }
    }
}
