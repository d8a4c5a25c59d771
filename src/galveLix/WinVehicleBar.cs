/*
 * Notification bar showing either progress toward the win-vehicle price or a ready state. OnEnable
 * caches the StateDelay and StateReady children, and open activates one of them based on cups
 * compared with WIN_VEHICLE_PRICE. patternScrollerEnabled switches the bevel of the ready-state
 * yes button. Yes opens the market in its win-vehicle state and records analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using branoren;

namespace galveLix
{
    public class WinVehicleBar : NotificationBar
    {
        /// <summary>
        /// Filled in OnEnable. open and patternScrollerEnabled read them, so they are null until
        /// the object has been enabled once.
        /// </summary>
        private Transform stateDelayTransform;
        private Transform stateReadyTransform;

	    public WinVehicleBar()
        {
        }

        public override bool patternScrollerEnabled
        {
            set { 
                base.patternScrollerEnabled = value;
                // Skipped until OnEnable has found the ready-state child.
                if (stateReadyTransform) {
                    var yesButtonGO = stateReadyTransform.FindChild("YesButton");
                    var bevel = yesButtonGO.FindChild("Bevel");
                    bevel.gameObject.SetActive(value);
                }
            }
        }
 
        public void yesButtonClick()
        {
            if (!invalidateEvent()) return;

            mainMenu.buttonClick.Play();
            mainMenu.openPanel(mainMenu.marketPanel, MarketController.STATE_WIN_VEHICLE, false, null);

            AnalyticsDecorator.instance.freeGiftButtonClick();
        }

        public override void open(float delay = 0.0f, Dictionary<string, object> data = null)
        {
            base.open(delay, data);

            // Exactly one of the two state children is active after open, chosen by whether the
            // cups reach the price.
            if (SettingManager.instance.cups < MarketController.WIN_VEHICLE_PRICE) {
                stateDelayTransform.gameObject.SetActive(true);
                stateReadyTransform.gameObject.SetActive(false);

                // Example: if WIN_VEHICLE_PRICE were 100 and the player held 70 cups, the amount
                // label would show 30.
                int amount = MarketController.WIN_VEHICLE_PRICE - SettingManager.instance.cups;

                var txtAmountGO = stateDelayTransform.FindChild("AmountText");
                var txtTextGO = stateDelayTransform.FindChild("Text");
                Text txtAmount = txtAmountGO.GetComponent<Text>();
                Text txtText = txtTextGO.GetComponent<Text>();

                string text = LocaleManager.getString("notification_win_vehicle_delay");
                // The placeholder in the localized string is filled with an empty string, so the
                // number appears only in the separate AmountText label.
                text = string.Format(text, string.Empty);
                
                txtAmount.text = string.Empty + amount;
                txtText.text = text;
            } else {
                stateDelayTransform.gameObject.SetActive(false);
                stateReadyTransform.gameObject.SetActive(true);

                var txtTextGO = stateReadyTransform.FindChild("Text");
                Text txtText = txtTextGO.GetComponent<Text>();
                txtText.text = LocaleManager.getString("notification_win_vehicle_ready");
            }
        }

        /// <summary>
        /// The lookups repeat on every enable; both children must exist under layoutTransform.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();

            stateDelayTransform = layoutTransform.FindChild("StateDelay");
            stateReadyTransform = layoutTransform.FindChild("StateReady");
        }
    }
}
