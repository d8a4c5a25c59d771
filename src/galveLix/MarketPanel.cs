/*
 * Handles the market panel's description line as a small state machine. descButtonClick acts on
 * its current state: it buys the selected vehicle, retries a denied buy, picks the selection and
 * starts a game, or backs out to the main menu. addVehicle refreshes MarketController after a
 * product arrives and resets the line to its start state. The share and workshop buttons act on
 * the market's selected item, and OnEnable finds the info and description lines each time the
 * panel is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using branoren;

namespace galveLix
{
    public class MarketPanel : MenuPanel
    {
        public InfoLine infoLine;
        public DescriptionLine descLine;

        /// <summary>
        /// Passes the product identifier to MarketController, then shows the localized "vehicle_" +
        /// identifier text with the line in its start state.
        /// </summary>
        public void addVehicle(string productIdentifier)
        {
            Console.trace("MarketPanel::addVehicle(): " + productIdentifier);

            MarketController market = GalveLix.instance.market;
            market.updateVehicles(productIdentifier);

            descLine.text = LocaleManager.getString("vehicle_" + productIdentifier);
            descLine.state = DescriptionLine.STATE_START;
        }

        public void panelClick()
        {

        }

        public void descButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            Console.trace("descButtonClick()");

            MarketController market = GalveLix.instance.market;

            // A buy casts the selection to MarketVehicleRenderer and calls purchase only when no
            // purchase is already in progress, so repeated taps do not start a second one.
            if (descLine.state == DescriptionLine.STATE_BUY_ALLOW)
            {
                
                string vehicleName = (market.selectedItem as MarketVehicleRenderer).vehicleName;

                mainMenu.buttonClick.Play();

                if (!StoreKitDecorator.instance.isPurchaseInProgress)
                {
                    StoreKitDecorator.instance.purchase(vehicleName);
                }
            }
            else if (descLine.state == DescriptionLine.STATE_BUY_DENY)
            {
                GalveLix.instance.soundManager.buttonClickDisabled.Play();

                if (StoreKitDecorator.instance.isInitialized)
                {
                    descLine.state = DescriptionLine.STATE_BUY_ALLOW;
                }
                else
                {
                    descLine.state = DescriptionLine.STATE_BUY_DENY;
                }
            }
            else if (descLine.state == DescriptionLine.STATE_START)
            {
                mainMenu.buttonClick.Play();

                // In the win-vehicle state the selection is a gift renderer, so its giftName
                // becomes the chosen vehicle.
                if (market.state == MarketController.STATE_WIN_VEHICLE)
                {
                    SettingManager.instance.vehicle = (market.selectedItem as MarketGiftRenderer).giftName;
                }
                else
                {
                    SettingManager.instance.vehicle = (market.selectedItem as MarketVehicleRenderer).vehicleName;
                }
                
                // The "change" event goes out only while the player is automatic.
                if (GalveLix.instance.player.isAutomatic)
                {
                    market.dispatchEvent(new CustomEvent("change", SettingManager.instance.vehicle));
                }

                // The market is closed before the panel and the title is reopened if needed;
                // startGameButtonClick(false) then takes the programmatic path, so the click sound
                // is not played twice.
                market.close();

                close();

                if (mainMenu.titlePanel.isClosed)
                {
                    mainMenu.titlePanel.open();
                }

                mainMenu.startGameButtonClick(false);
            }
            else if (descLine.state == DescriptionLine.STATE_BACK)
            {
                mainMenu.buttonClick.Play();

                Console.trace("SettingManager.instance.isReminderEnabled: " + SettingManager.instance.isReminderEnabled);
                Console.trace("SettingManager.instance.getGiftDelaySec() = " + SettingManager.instance.getGiftDelaySec());

                // The gift reminder is armed at most once: only when it is not yet enabled and a
                // gift reminder exists. registerNotifications then runs one second later.
                if (!SettingManager.instance.isReminderEnabled)
                {
                    if (SettingManager.instance.hasGiftReminder())
                    {
                        // Invoke looks the method up by its name string, so renaming
                        // reminderInvoke would silently stop the reminder.
                        Invoke("reminderInvoke", 1f);

                        SettingManager.instance.isReminderEnabled = true;
                    }
                }

                if (mainMenu.notifications.isInitialized)
                {
                    mainMenu.notifications.show();
                }

                // Backing out closes the market through MainMenu, so the start or finish bar and
                // title are restored there.
                mainMenu.closePanel();
            }
        }

        private void reminderInvoke()
        {
            LocalNotificationDecorator.instance.registerNotifications();
        }

        public void shareButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            VehiclePresentation vehiclePresentation = galveLix.vehiclePresentation;
            MarketItemRenderer marketSelection = galveLix.market.selectedItem;

            // A gift selection is always presented. A vehicle is presented only if available;
            // otherwise the press ends with no sound and no panel.
            if (marketSelection is MarketGiftRenderer)
            {
                string giftName = (marketSelection as MarketGiftRenderer).giftName;

                vehiclePresentation.activate(giftName, 0f);
            }
            else
            {
                string vehicleName = (marketSelection as MarketVehicleRenderer).vehicleName;

                if (!SettingManager.instance.isVehicleAvailable(vehicleName))
                {
                    return;
                }

                vehiclePresentation.activate(vehicleName, 0f);
            }

            var data = new Dictionary<string, object>()
            {
                { "index", 1 }
            };

            mainMenu.buttonClick.Play();
            // Index 1 tells the share panel it was opened from the market rather than from the
            // main menu.
            mainMenu.openPanel(mainMenu.sharePanel, -1, false, data);

            AnalyticsDecorator.instance.shareButtonClick();
        }

        public void workshopButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            MarketItemRenderer marketSelection = galveLix.market.selectedItem;

            string vehicleName = (marketSelection as MarketVehicleRenderer).vehicleName;

            mainMenu.buttonClick.Play();

            // The fade starts only when nothing else is subscribed to onCompleteEvent, so repeated
            // taps do not queue several scene loads. closePanel(false) keeps the title from
            // reopening before the scene changes.
            if (ScreenOverlay.instance.onCompleteEvent == null)
            {
                ScreenOverlay.instance.onCompleteEvent += onScreenFadeWorkshopComplete;
                ScreenOverlay.instance.fadeIn(0.5f, 0f);

                mainMenu.closePanel(false);
            }

            AnalyticsDecorator.instance.workshopButtonClick();
        }

        /// <summary>
        /// Unsubscribes before loading the Workshop scene so the handler fires only once.
        /// </summary>
        private void onScreenFadeWorkshopComplete()
        {
            ScreenOverlay.instance.onCompleteEvent -= onScreenFadeWorkshopComplete;

            SceneManager.LoadScene("Workshop");
        }

        /// <summary>
        /// Runs after the base OnEnable, and finds both lines again under layoutTransform on each
        /// enable.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();

            Transform infoLineTransform = layoutTransform.FindChild("InfoLine");
            infoLine = infoLineTransform.GetComponent<InfoLine>();

            Transform descLineTransform = layoutTransform.FindChild("DescriptionLine");
            descLine = descLineTransform.GetComponent<DescriptionLine>();
        }
    }
}
