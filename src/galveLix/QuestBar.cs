/*
 * Notification bar for the current quest. open shows the quest description and enables the yes
 * button and its accentuator only when the quest is finished. Clicking yes opens the market panel
 * in its cups state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace galveLix
{
    public class QuestBar : NotificationBar
    {
	    public QuestBar()
        {
        }

        public override bool patternScrollerEnabled
        {
            set { 
                base.patternScrollerEnabled = value;
                // Skipped until layoutTransform is set, so setting the property early does not
                // touch the button.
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
            mainMenu.openPanel(mainMenu.marketPanel, MarketController.STATE_CUPS, true, null);
        }

        public override void open(float delay = 0.0f, Dictionary<string, object> data = null)
        {
            base.open(delay, data);

            // open expects a non-null quest. Notifications.restore drops this bar when the quest
            // is null for that reason.
            var quest = SettingManager.instance.quest;

            var yesButtonGO           = layoutTransform.FindChild("YesButton");
            ElementAccentuator yesButtonAccentuator = yesButtonGO.GetComponent<ElementAccentuator>();
            // The same isFinished result drives both the accent effect and whether the button can
            // be clicked, so the two always agree.
            yesButtonAccentuator.enabled = quest.isFinished();

            Button yesButton          = yesButtonGO.GetComponent<Button>();
            yesButton.interactable    = quest.isFinished();

            var txtGO = layoutTransform.FindChild("Text");
            Text txt = txtGO.GetComponent<Text>();
            txt.text = quest.getDesciption();
        }
    }
}
