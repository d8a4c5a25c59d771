/*
 * Coordinates the game's menus. Start finds named child objects, caches their panel and bar
 * components, and wires them up: panel "open" events minimize the instrument panel, "closing"
 * events maximize it, and bar "change" events close the current panel. openPanel and closePanel
 * keep at most one panel in _currentPanel. While a panel is up, the title, notifications and bars
 * are hidden; when it closes, the start or finish bar comes back. Button handlers pass input
 * through MenuPanel.invalidateEvent before acting, and Update treats Escape as back, quit or
 * pause. Awake installs a console command handler that edits settings, spares and notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using branoren;
using dralaVio;

namespace galveLix
{
    public class MainMenu : MonoBehaviourDispatcher
    {
        /// <summary>
        /// Click sound played on each accepted button press here; MarketPanel also plays it through
        /// mainMenu.
        /// </summary>
        public AudioSource buttonClick;

        /// <summary>
        /// Found in Start and only toggled by showPauseMenu and hidePauseMenu, so those must not
        /// run before Start.
        /// </summary>
        private Transform pauseMenuTransform;

        private TitlePanel _titlePanel;

        private TutorialPanel _tutorialPanel;

        private TutorialInput _tutorialInput;

        private StartMenuBar _startBar;

        private FinishMenuBar _finishBar;

        private MarketMenuBar _marketBar;

        private AboutPanel _aboutPanel;

        private EveryplayPanel _everyplayPanel;

        private MarketPanel _marketPanel;

        private LanguagePanel _languagePanel;

        private InstrumentPanel _instrumentPanel;

        private SensorPanel _sensorPanel;

        private SettingsPanel _settingsPanel;

        private SharePanel _sharePanel;

        /// <summary>
        /// The one panel opened through openPanel, or null when none is; openPanel sets it and
        /// closePanel clears it.
        /// </summary>
        private MenuPanel _currentPanel;

        private SharePreview _sharePreview;

        private Notifications _notifications;

        /// <summary>
        /// These read-only accessors return the components cached in Start and are null until Start
        /// has run.
        /// </summary>
        public TitlePanel titlePanel
        {
            get { return _titlePanel; }
        }

        public TutorialPanel tutorialPanel
        {
            get { return _tutorialPanel; }
        }

        public TutorialInput tutorialInput
        {
            get { return _tutorialInput; }
        }

        public StartMenuBar startBar
        {
            get { return _startBar; }
        }

        public FinishMenuBar finishBar
        {
            get { return _finishBar; }
        }

        public MarketMenuBar marketBar
        {
            get { return _marketBar; }
        }

        public AboutPanel aboutPanel
        {
            get { return _aboutPanel; }
        }

        public EveryplayPanel everyplayPanel
        {
            get { return _everyplayPanel; }
        }

        public MarketPanel marketPanel
        {
            get { return _marketPanel; }
        }

        public LanguagePanel languagePanel
        {
            get { return _languagePanel; }
        }

        public InstrumentPanel instrumentPanel
        {
            get { return _instrumentPanel; }
        }

        public SensorPanel sensorPanel
        {
            get { return _sensorPanel; }
        }

        public SettingsPanel settingsPanel
        {
            get { return _settingsPanel; }
        }

        public SharePanel sharePanel
        {
            get { return _sharePanel; }
        }

        public SharePreview sharePreview
        {
            get { return _sharePreview; }
        }

        public Notifications notifications
        {
            get { return _notifications; }
        }

        /// <summary>
        /// Receives a console command already split into words and dispatches on the first word, so
        /// the array must hold at least one element; the remaining words are arguments.
        /// </summary>
        private void onConsoleCommandExecute(string[] commandArgs)
        {
            switch (commandArgs[0])
            {
                case "?":
                    // The help text goes out as a warning.
                    string str = "Console command list:\n" +
                        " - add-spare 'id' 'count' - adds spares.\n" +
                        " - ads - shows mediation test suite.\n" +
                        " - ads-val - mediation validsation.\n" +
                        " - clear - clears console.\n" +
                        " - log - outputs Unity's crash logs.\n" +
                        " - cups 'value' - updates player's cups amount.\n" +
                        " - games 'value' - updates overal game sessions player had played.\n" +
                        " - notify 'value' - fires notification after 10 seconds (1), or cancels it and resets app icon budge number (0).\n" +
                        " - tutorial 'value' - enables (1) or disables (0) tutrial mode for next race.";
                    Console.warning(str);

                    break;
                case "add-spare":
                    // Without an id nothing happens; "add-spare id 3" adds 3, while "add-spare id
                    // abc" or "add-spare id" falls back to adding 1.
                    if (commandArgs.Length > 1)
                    {
                        string spareId = commandArgs[1];
                        if (commandArgs.Length > 2)
                        {
                            int cnt = 0;

                            if (int.TryParse(commandArgs[2], out cnt))
                            {
                                SpareManager.instance.addSpare(spareId, cnt);
                            }
                            else
                            {
                                SpareManager.instance.addSpare(spareId, 1);
                            }
                        }
                        else
                        {
                            SpareManager.instance.addSpare(spareId, 1);
                        }

                        // Echoes the count read back from SpareManager, so the trace shows the
                        // stored total and not the amount added.
                        Console.trace("Spare " + spareId + " = " + SpareManager.instance.getSpareCount(spareId));
                    }
                    break;
                case "ads":
                    AdsSonicDecorator.instance.show();
                    break;
                case "ads-val":
                    AdsSonicDecorator.instance.validateIntegration();
                    break;
                case "clear":
                    Console.instance.clear();
                    break;
                case "log":
                    // Prints every crash report Unity kept, each as its time followed by its text.
                    var reports = UnityEngine.CrashReport.reports;

                    Console.trace("Crash reports:");
                    foreach (var report in reports)
                    {
                        Console.trace("[" + report.time + "]: " + report.text);
                    }
                    break;
                case "cups":
                    // A missing or non-numeric value is ignored without a message; a parsed value
                    // is stored as is, with no range check.
                    if (commandArgs.Length > 1)
                    {
                        int cups = 0;

                        if (int.TryParse(commandArgs[1], out cups))
                        {
                            SettingManager.instance.cups = cups;

                            Console.trace("Cups set to " + cups + ".");
                        }
                    }
                    break;
                case "games":
                    // Same pattern as "cups": only a value that parses changes gameSessionOverall,
                    // which startGameButtonClick does not read directly.
                    if (commandArgs.Length > 1)
                    {
                        int cnt = 0;

                        if (int.TryParse(commandArgs[1], out cnt))
                        {
                            SettingManager.instance.gameSessionOverall = cnt;

                            Console.trace("Overall game sessions set to " + cnt + ".");
                        }
                    }
                    break;
                case "notify":
                    // Any positive number schedules a notification ten seconds ahead; zero or a
                    // negative number cancels notifications and resets the icon badge instead.
                    if (commandArgs.Length > 1)
                    {
                        int key = 0;

                        if (int.TryParse(commandArgs[1], out key))
                        {
                            if (key > 0)
                            {
                                var now = System.DateTime.Now;

                                var then = now.AddSeconds(10);

                                Console.trace("Notification after 10 seconds.");

                                // The integer overload of Random.Range excludes its upper bound,
                                // so the key is one of reminder_free_gift_1 through
                                // reminder_free_gift_5, resolved through LocaleManager.
                                int rnd = Random.Range(1, 6);

                                string rndKey = "reminder_free_gift_" + rnd;

                                string msg = LocaleManager.getString(rndKey);

                                // The notification is scheduled first and registerNotifications
                                // runs after it.
                                LocalNotificationDecorator.instance.scheduleNotification("Out of Brakes", msg, then, 1);
                                LocalNotificationDecorator.instance.registerNotifications();
                            }
                            else
                            {
                                LocalNotificationDecorator.instance.cancelNotifications();
                                LocalNotificationDecorator.instance.resetAppIconBudgeNumber();
                            }
                        }
                    }
                    break;
                case "tutorial":
                    // Any positive value turns tutorial mode on and anything else turns it off;
                    // showGameMenu reads this flag when the next race starts.
                    if (commandArgs.Length > 1)
                    {
                        int tut = 0;

                        if (int.TryParse(commandArgs[1], out tut))
                        {
                            if (tut > 0)
                            {
                                SettingManager.instance.tutorialEnabled = true;
                            }
                            else
                            {
                                SettingManager.instance.tutorialEnabled = false;
                            }
                        }
                    }
                    break;
                default:
                    // Echoes the whole command, words joined by spaces, so typos are visible in
                    // the console.
                    Console.warning("Unknown command: \"" + string.Join(" ", commandArgs) + "\"");
                    break;
            }
        }

        /// <summary>
        /// The callback is registered in Awake so it is in place before any Start runs.
        /// </summary>
        public void Awake()
        {
            Console.setExecuteCommandCallback(onConsoleCommandExecute);
        }

        /// <summary>
        /// Every lookup is by exact child name; FindChild returns null for a missing child, and the
        /// GetComponent call that follows would then throw.
        /// </summary>
        public void Start()
        {
            Transform startBarTransform = transform.FindChild("StartMenuBar");
            Transform finishBarTransform = transform.FindChild("FinishMenuBar");

            _startBar = startBarTransform.GetComponent<StartMenuBar>();
            _finishBar = finishBarTransform.GetComponent<FinishMenuBar>();

            // Both bars start inactive; showStartMenu, showFinishMenu and closePanel bring them in
            // later.
            _startBar.gameObject.SetActive(false);
            _finishBar.gameObject.SetActive(false);

            Transform aboutPanelTransform = transform.FindChild("AboutPanel");
            Transform everyplayPanelTransform = transform.FindChild("EveryplayPanel");
            Transform marketPanelTransform = transform.FindChild("MarketPanel");
            Transform instrumentPanelTransform = transform.FindChild("InstrumentPanel");
            Transform langPanelTransform = transform.FindChild("LanguagePanel");
            Transform sensorPanelTransform = transform.FindChild("SensorPanel");
            Transform settingsPanelTransform = transform.FindChild("SettingsPanel");
            Transform sharePanelTransform = transform.FindChild("SharePanel");
            Transform sharePreviewTransform = transform.FindChild("SharePreview");
            Transform titlePanelTransform = transform.FindChild("TitlePanel");
            Transform tutorialPanelTransform = transform.FindChild("TutorialPanel");
            Transform tutorialInputTransform = transform.FindChild("TutorialInput");
            Transform notificationsTransform = transform.FindChild("Notifications");

            _aboutPanel = aboutPanelTransform.GetComponent<AboutPanel>();
            _everyplayPanel = everyplayPanelTransform.GetComponent<EveryplayPanel>();
            _marketPanel = marketPanelTransform.GetComponent<MarketPanel>();
            _languagePanel = langPanelTransform.GetComponent<LanguagePanel>();
            _titlePanel = titlePanelTransform.GetComponent<TitlePanel>();
            _tutorialPanel = tutorialPanelTransform.GetComponent<TutorialPanel>();
            _tutorialInput = tutorialInputTransform.GetComponent<TutorialInput>();
            _instrumentPanel = instrumentPanelTransform.GetComponent<InstrumentPanel>();
            _sensorPanel = sensorPanelTransform.GetComponent<SensorPanel>();
            _settingsPanel = settingsPanelTransform.GetComponent<SettingsPanel>();
            _sharePanel = sharePanelTransform.GetComponent<SharePanel>();
            _sharePreview = sharePreviewTransform.GetComponent<SharePreview>();
            _notifications = notificationsTransform.GetComponent<Notifications>();

            // Only these seven panels report open and closing, so the title, tutorial, sensor and
            // share preview never minimize or maximize the instrument panel.
            _aboutPanel.addEventListener("open", this.onMenuPanelOpened);
            _everyplayPanel.addEventListener("open", this.onMenuPanelOpened);
            _marketPanel.addEventListener("open", this.onMenuPanelOpened);
            _languagePanel.addEventListener("open", this.onMenuPanelOpened);
            _instrumentPanel.addEventListener("open", this.onMenuPanelOpened);
            _settingsPanel.addEventListener("open", this.onMenuPanelOpened);
            _sharePanel.addEventListener("open", this.onMenuPanelOpened);

            _aboutPanel.addEventListener("closing", this.onMenuPanelClosing);
            _everyplayPanel.addEventListener("closing", this.onMenuPanelClosing);
            _marketPanel.addEventListener("closing", this.onMenuPanelClosing);
            _languagePanel.addEventListener("closing", this.onMenuPanelClosing);
            _instrumentPanel.addEventListener("closing", this.onMenuPanelClosing);
            _settingsPanel.addEventListener("closing", this.onMenuPanelClosing);
            _sharePanel.addEventListener("closing", this.onMenuPanelClosing);

            // A tap or click outside any UI element makes a bar dispatch "change", which routes to
            // onStageClick and closes the current panel.
            _startBar.addEventListener("change", this.onStageClick);
            _finishBar.addEventListener("change", this.onStageClick);

            // The share preview and both tutorial objects start hidden, while notifications are
            // forced active.
            sharePreviewTransform.gameObject.SetActive(false);
            tutorialPanelTransform.gameObject.SetActive(false);
            tutorialInputTransform.gameObject.SetActive(false);
            notificationsTransform.gameObject.SetActive(true);

            // The pause menu is looked up here but left in whatever active state the scene gave
            // it.
            pauseMenuTransform = transform.FindChild("PauseMenuPanel");
        }

        /// <summary>
        /// One-shot handler: it removes itself before loading the "main" scene, so a later fade
        /// completing on ScreenOverlay does not trigger another load.
        /// </summary>
        private void onScreenFadeNewGameComplete(CustomEvent customEvent)
        {
            ScreenOverlay.instance.removeEventListener("complete", onScreenFadeNewGameComplete);

            UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        }

        /// <summary>
        /// Registered by openPanel when the market is reopened while not showing vehicles. When the
        /// panel dispatches "close", this handler removes itself and opens the market again at
        /// STATE_VEHICLES, so pressing the market button from a sub-view returns to the vehicle
        /// list.
        /// </summary>
        private void onMarketPanelClosed(CustomEvent customEvent)
        {
            MarketPanel marketPanel = customEvent.target as MarketPanel;

            marketPanel.removeEventListener("close", onMarketPanelClosed);

            Console.trace("onMarketPanelClosed()");

            openPanel(marketPanel, MarketController.STATE_VEHICLES);
        }

        /// <summary>
        /// Any of the seven wired panels starting to close restores the full instrument panel.
        /// </summary>
        private void onMenuPanelClosing(CustomEvent customEvent)
        {
            instrumentPanel.maximize();
        }

        /// <summary>
        /// With no event (the default) it does nothing; the title panel is excluded so it never
        /// minimizes the instruments.
        /// </summary>
        private void onMenuPanelOpened(CustomEvent customEvent = null)
        {
            if (customEvent != null)
            {
                if (!(customEvent.target is TitlePanel))
                {
                    instrumentPanel.minimize();
                }
            }
        }

        /// <summary>
        /// Plays the click sound and closes the current panel with openTitle left true.
        /// </summary>
        public void onStageClick(CustomEvent customEvent = null)
        {
            buttonClick.Play();

            closePanel();
        }

        /// <summary>
        /// Opens a panel, or toggles it shut when it is already current. A busy market blocks the
        /// whole request. Otherwise the old panel is closed, the title, tutorial, notifications and
        /// bars are cleared, and the new panel becomes current. For the market, state and
        /// isPlayerRewarded are also passed to MarketController.open.
        /// </summary>
        public void openPanel(MenuPanel panel, int state = -1, bool isPlayerRewarded = false, Dictionary<string, object> data = null)
        {
            float duration = 0f;

            // hasOpenedWinow is checked before the current panel closes, so switching from, say,
            // settings to market opens over 0.35 s, while opening from a bare menu has duration 0
            // and is immediate.
            if (hasOpenedWinow)
            {
                duration = 0.35f;
            }

            // While the market is busy, neither closing it nor opening something else is allowed.
            if (_currentPanel != null)
            {
                if (_currentPanel is MarketPanel)
                {
                    MarketController market = GalveLix.instance.market;

                    if (market.isBusy)
                    {
                        return;
                    }
                }

                // Requesting the already-open panel closes it, which makes the menu buttons act as
                // toggles.
                if (_currentPanel == panel)
                {
                    if (_currentPanel is MarketPanel)
                    {
                        MarketController market = GalveLix.instance.market;

                        Console.trace("re-open market panel");

                        if (panel is MarketPanel)
                        {
                            // The hasEventListener check keeps repeated presses from adding
                            // onMarketPanelClosed twice; from the vehicles state no listener is
                            // added and the market simply closes.
                            if (market.state != MarketController.STATE_VEHICLES)
                            {
                                if (!this.marketPanel.hasEventListener("close"))
                                {
                                    this.marketPanel.addEventListener("close", this.onMarketPanelClosed);
                                }
                            }
                        }
                    }
                    closePanel();

                    return;
                }

                closePanel();
            }

            // Everything that could overlap the new panel is shut first.
            if (tutorialPanel.isOpened)
            {
                tutorialPanel.close();
            }

            if (titlePanel.isOpened)
            {
                titlePanel.close();
            }

            if (notifications.isVisible)
            {
                notifications.hide();
            }

            if (finishBar.isVisible)
            {
                finishBar.hide();
            }

            if (startBar.isVisible)
            {
                startBar.hide();
            }

            _currentPanel = panel;

            // data reaches the panel unchanged; the share buttons use it to pass "index" 0 or 1.
            _currentPanel.open(duration, data);

            if (_currentPanel is MarketPanel)
            {
                MarketController market = GalveLix.instance.market;

                // state defaults to -1 when the caller gives none; only the market button and
                // onMarketPanelClosed pass STATE_VEHICLES explicitly.
                market.open(state, duration, isPlayerRewarded);
            }
        }

        /// <summary>
        /// Closes the current panel and restores the menu behind it. It does nothing when no panel
        /// is open or when a busy market is current. For the market, the MarketController is closed
        /// before the panel itself.
        /// </summary>
        public void closePanel(bool openTitle=true)
        {
            if (_currentPanel == null)
            {
                return;
            }

            if (_currentPanel is MarketPanel)
            {
                MarketController market = GalveLix.instance.market;

                if (market.isBusy)
                {
                    return;
                }

                market.close();
            }

            _currentPanel.close();
            _currentPanel = null;

            // A pending "close" listener on the market means onMarketPanelClosed is about to
            // reopen it, so bars, notifications and title are skipped to avoid showing them for an
            // instant.
            if (marketPanel.hasEventListener("close"))
            {
                return;
            }

            // A crashed player gets the finish bar and anyone else the start bar, both sliding in
            // after a 0.35 s delay.
            if (GalveLix.instance.player.state == "crash")
            {
                finishBar.show(0.35f);
            }
            else
            {
                startBar.show(0.35f);
            }

            // Notifications, if initialized, take the place of the title. Otherwise the title is
            // reopened only when openTitle is true and the player is automatic or crashed;
            // MarketPanel's workshop button passes false before leaving the scene.
            if (notifications.isInitialized)
            {
                notifications.restore();
            }
            else if (openTitle)
            {
                if (GalveLix.instance.player.isAutomatic || GalveLix.instance.player.state == "crash")
                {
                    titlePanel.open();
                }
            }
        }

        /// <summary>
        /// The tutorial flag is set before show so the bar already has it when it becomes active.
        /// </summary>
        public void showStartMenu(bool isTutorialMode=false)
        {
            if (titlePanel.isClosed)
            {
                titlePanel.open();
            }

            startBar.isTutorialMode = isTutorialMode;
            startBar.show();
        }

        /// <summary>
        /// Clears the menu for a race: the title and any panel are closed, the tutorial panel opens
        /// over 2.5 s if enabled, the start bar slides out, and settingsPanel.applyState(false)
        /// runs. With relaunch, setOpenState runs before the isOpened check below.
        /// </summary>
        public void showGameMenu(bool relaunch)
        {
            Console.trace("showGameMenu(): " + relaunch);

            if (relaunch)
            {
                titlePanel.setOpenState();
            }

            if(titlePanel.isOpened)
            {
                titlePanel.close();
            }

            closePanel();

            if (SettingManager.instance.tutorialEnabled)
            {
                tutorialPanel.open(2.5f);
            }

            startBar.hide();

            settingsPanel.applyState(false);
        }

        /// <summary>
        /// The pause button and pause menu are swapped so only one of them is active at a time;
        /// hidePauseMenu reverses it.
        /// </summary>
        public void showPauseMenu()
        {
            instrumentPanel.pauseButton.SetActive(false);
            pauseMenuTransform.gameObject.SetActive(true);
        }

        public void hidePauseMenu()
        {
            instrumentPanel.pauseButton.SetActive(true);
            pauseMenuTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called directly with no event when no share preview is needed, or as the preview's
        /// "complete" handler. Only the event path removes the listener and accents the share
        /// button.
        /// </summary>
        private void onSharePreviewComplete(CustomEvent customEvent=null)
        {
            notifications.show();

            finishBar.isTutorialMode = false;
            finishBar.show(0.7f);

            if (customEvent != null)
            {
                sharePreview.removeEventListener("complete", onSharePreviewComplete);

                finishBar.accentShareButton(0f);
            }
        }

        /// <summary>
        /// Outside tutorial mode, a share preview is shown only when the run beats a positive
        /// stored record. With distanceTop 100 and distance 120 the preview shows; with distanceTop
        /// 0 no distance record counts, and speed is checked the same way. Otherwise the finish bar
        /// appears at once through onSharePreviewComplete.
        /// </summary>
        public void showFinishMenu(bool isTutorialMode=false)
        {
            if (!isTutorialMode)
            {
                if (SocialDecorator.instance.distanceTop > 0 && SocialDecorator.instance.distance > SocialDecorator.instance.distanceTop)
                {
                    sharePreview.addEventListener("complete", this.onSharePreviewComplete);
                    sharePreview.show();
                }
                else if (SocialDecorator.instance.speedTop > 0 && SocialDecorator.instance.speed > SocialDecorator.instance.speedTop)
                {
                    sharePreview.addEventListener("complete", this.onSharePreviewComplete);
                    sharePreview.show();
                }
                else
                {
                    this.onSharePreviewComplete();
                }
            }
            else
            {
                finishBar.isTutorialMode = true;
                finishBar.show();
            }
        }

        /// <summary>
        /// Blocked while the screen overlay is active. Input events must pass invalidateEvent and
        /// play the click; programmatic calls still call invalidateEvent but ignore its result.
        /// Nothing happens unless player.isAutomatic is true.
        /// </summary>
        public void startGameButtonClick(bool isInputEvent)
        {
            if (ScreenOverlay.instance.objectEnabled)
            {
                return;
            }

            if (isInputEvent)
            {
                if (!MenuPanel.invalidateEvent())
                {
                    return;
                }

                buttonClick.Play();
            }
            else
            {
                MenuPanel.invalidateEvent();
            }
            if (!GalveLix.instance.player.isAutomatic)
            {
                return;
            }

            // With a positive gameSessionCount, the screen fades and onScreenFadeNewGameComplete
            // reloads the "main" scene. With zero, the race starts in place: the player leaves
            // automatic mode, the themes switch, the pause button shows and showGameMenu clears
            // the menu.
            if (SettingManager.instance.gameSessionCount > 0)
            {
                finishBar.hide();

                if (titlePanel.isClosed)
                {
                    openPanel(titlePanel);
                }

                ScreenOverlay.instance.addEventListener("complete", onScreenFadeNewGameComplete);
                ScreenOverlay.instance.fadeIn(0.5f, 1.35f, true);
            }
            else
            {
                GalveLix.instance.player.isAutomatic = false;
                GalveLix.instance.menuTheme.Stop();
                GalveLix.instance.mainTheme.Play();
                instrumentPanel.pauseButton.SetActive(true);

                showGameMenu(false);

                AnalyticsDecorator.instance.startGame("Race");
            }
        }

        /// <summary>
        /// Only gates input, logs Social.Active and plays the click.
        /// </summary>
        public void achievementsButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            Console.trace("achievementsButtonClick: " + Social.Active);

            buttonClick.Play();
        }

        public void leaderboardsButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            Console.trace("leaderboardsButtonClick: " + Social.Active);

            buttonClick.Play();

            // An unauthenticated press only starts authentication and does not show the
            // leaderboard; the analytics call is made either way.
            if (!SocialDecorator.instance.isAuthenticated)
            {
                SocialDecorator.instance.authenticate();
            }
            else
            {
                Social.ShowLeaderboardUI();
            }

            AnalyticsDecorator.instance.leaderboardButtonClick();
        }

        /// <summary>
        /// True while notifications or any of the seven listed panels is open; the title,
        /// instrument and sensor panels do not count. openPanel uses it to choose its animation
        /// duration.
        /// </summary>
        public bool hasOpenedWinow
        {
            get { return notifications.isVisible || everyplayPanel.isOpened || tutorialPanel.isOpened || marketPanel.isOpened || sharePanel.isOpened || settingsPanel.isOpened || languagePanel.isOpened || aboutPanel.isOpened; }
        }

        /// <summary>
        /// Same input gating as startGameButtonClick. The market always opens at the vehicle list,
        /// and when it is already current openPanel closes it instead.
        /// </summary>
        public void marketButtonClick(bool isInputEvent)
        {
            if (isInputEvent)
            {
                if (!MenuPanel.invalidateEvent())
                {
                    return;
                }
                buttonClick.Play();
            }
            else
            {
                MenuPanel.invalidateEvent();
            }

            openPanel(marketPanel, MarketController.STATE_VEHICLES);

            AnalyticsDecorator.instance.marketButtonClick();
        }

        public void everyplayButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            buttonClick.Play();

            openPanel(everyplayPanel);

            AnalyticsDecorator.instance.everyplayOpen();
        }

        public void settingsButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            buttonClick.Play();

            openPanel(settingsPanel);

            AnalyticsDecorator.instance.settingsButtonClick();
        }

        public void shareButtonClick()
        {
            if (!MenuPanel.invalidateEvent())
            {
                return;
            }

            buttonClick.Play();

            // Index 0 here versus 1 in MarketPanel.shareButtonClick tells the share panel which
            // entry point opened it.
            var data = new Dictionary<string, object>()
            {
                { "index", 0 }
            };

            openPanel(sharePanel, -1, false, data);

            AnalyticsDecorator.instance.shareButtonClick();
        }

        /// <summary>
        /// While the screen overlay is active, input is ignored. invalidateInputAction runs every
        /// frame before the Escape check.
        /// </summary>
        public void Update()
        {
            if (ScreenOverlay.instance.objectEnabled)
            {
                return;
            }

            MenuPanel.invalidateInputAction();

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PlayerController player = GalveLix.instance.player;

                // In the menu, meaning the player is automatic or crashed, Escape closes the
                // current panel, or quits the application when none is open. During a race it
                // dispatches "paused" to this object's listeners.
                if (player.isAutomatic || player.state == "crash")
                {
                    if (_currentPanel != null)
                    {
                        buttonClick.Play();

                        closePanel();
                    }
                    else
                    {
                        Application.Quit();
                    }
                }
                else
                {
                    dispatchEvent(new CustomEvent("paused"));
                }
            }
        }
    }
}
