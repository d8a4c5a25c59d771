/*
 * Notification bar announcing a new spare. The workshop button starts a screen fade and loads the
 * "Workshop" scene once the fade completes. It also records analytics and closes the bar right
 * away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using branoren;

namespace galveLix
{
    public class SpareBar : NotificationBar
    {
	    public SpareBar()
        {
        }

        public override bool patternScrollerEnabled
        {
            set { 
                base.patternScrollerEnabled = value;
                // Skipped until layoutTransform is set.
                if (layoutTransform) {
                    var yesButtonGO = layoutTransform.FindChild("WorkshopButton");
                    var bevel = yesButtonGO.FindChild("Bevel");
                    bevel.gameObject.SetActive(value);
                }
            }
        }

        public void workshopButtonClick()
        {
            if (!invalidateEvent()) return;

            mainMenu.buttonClick.Play();

            // Subscribes and fades only when no handler is attached yet, so an overlay fade
            // already in progress is not joined and this handler is never added twice.
            if (ScreenOverlay.instance.onCompleteEvent == null) {
                ScreenOverlay.instance.onCompleteEvent += onScreenFadeWorkshopComplete;
                ScreenOverlay.instance.fadeIn(0.5f, 0f, true);
            }

            AnalyticsDecorator.instance.workshopButtonClick();
            close();
        }

        private void onScreenFadeWorkshopComplete()
        {
            // Unsubscribes before loading the scene, so the handler does not run on later fades
            // and the null check above passes on the next click.
            ScreenOverlay.instance.onCompleteEvent -= onScreenFadeWorkshopComplete;
            SceneManager.LoadScene("Workshop");
        }

        public override void open(float delay = 0.0f, Dictionary<string, object> data = null)
        {
            base.open(delay, data);

            var txtGO = layoutTransform.FindChild("Text");
            Text txt = txtGO.GetComponent<Text>();
            txt.text = LocaleManager.getString("notification_new_spare");
        }
    }
}
