/*
 * Language picker panel. Each public button handler passes a locale key to localeButtonClick,
 * which stores it in settings, closes this panel and reopens the settings panel. The overridden
 * patternScrollerEnabled also switches the "Bevel" child of every button in the FirstRow and
 * SecondRow layouts.
 */
using UnityEngine;

namespace galveLix
{
    public class LanguagePanel : MenuPanel
    {
	    public LanguagePanel()
        {
        }

        public override bool patternScrollerEnabled
        {
            set { 
                base.patternScrollerEnabled = value;
                // Skipped until layoutTransform is set. After that, every child of both rows is
                // expected to have a "Bevel" child, because the result of FindChild is used
                // without a null check.
                if (layoutTransform) {
                    Transform firstRow           = layoutTransform.FindChild("FirstRow");
                    Transform secondRow          = layoutTransform.FindChild("SecondRow");

                    foreach (Transform panel in firstRow) {
                        var bevel = panel.FindChild("Bevel");
                        bevel.gameObject.SetActive(value);
                    }

                    foreach (Transform panel in secondRow) {
                        var bevel = panel.FindChild("Bevel");
                        bevel.gameObject.SetActive(value);
                    }
                }
            }
        }

        private void localeButtonClick(string locale)
        {
            if (!invalidateEvent()) return;

            // The locale is stored before the settings panel is refreshed and reopened, so
            // applyState and openPanel run with the new value already in place.
            SettingManager.instance.locale = locale;
            close();

            // Plays the click sound here, after close(), rather than through a separate handler.
            mainMenu.buttonClick.Play();
            mainMenu.settingsPanel.applyState(true);
            mainMenu.openPanel(mainMenu.settingsPanel, -1, false, null);
        }

        public void chineseButtonClick()
        {
            localeButtonClick("_zh-cn");
        }
        
        public void usEnglishButtonClick()
        {
            localeButtonClick("_en-us");
        }

        public void englishButtonClick()
        {
            localeButtonClick("_en-en");
        }

        public void frenchButtonClick()
        {
            localeButtonClick("_fr");
        }

        public void germanButtonClick()
        {
            localeButtonClick("_de");
        }

        public void italianButtonClick()
        {
            localeButtonClick("_it");
        }

        public void russianButtonClick()
        {
            localeButtonClick("_ru");
        }

        public void ukrainianButtonClick()
        {
            localeButtonClick("_uk");
        }
    }
}
