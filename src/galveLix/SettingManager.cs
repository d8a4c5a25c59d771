/*
 * Keeps the player's saved progress and options in one lazily created shared instance: cups,
 * quest, unlocked vehicles, the free gift schedule, locale and toggles. init must run first. On a
 * first launch it writes defaults for this object and for the slot and spare managers; otherwise
 * it restores the stored values. flush writes every field back through the inherited key-value
 * setters and does nothing before init. Gift and quest rewards come from fixed amounts plus a
 * random spread rounded to multiples of 5.
 */
using UnityEngine;

using dralaVio;

namespace galveLix {

    public class SettingManager : branoren.SharedObject {

        private static SettingManager _instance = null;

        /// <summary>
        /// The instance is created on first access, and the private constructor keeps every caller
        /// on this one object.
        /// </summary>
        public static SettingManager instance {
            get {
                if (_instance == null) {
                    _instance = new SettingManager();
                }
                return _instance;
            }
        }

        private SettingManager() {
        }

        private float _version = 1f;
        public string version {
            get {
                // Formatted with two decimals, so 1 reads as "1.00".
                return _version.ToString("0.00");
            }
        }

        /// <summary>
        /// Forwards the object that caused the event to the active quest, if there is one.
        /// </summary>
        public void questTrigger(object pointer) {
            if (quest != null) {
                quest.trigger(pointer);
            }
        }

        public int cups = 0;
        public int gameSessionOverall = 0;
        public bool isReminderEnabled = false;
        public Quest quest;

        public string vehicle = "FormulaOne";

        private System.Collections.Generic.List<string> _vehicleList = new System.Collections.Generic.List<string>() {"FormulaOne", "Slot_1" };

        public int vehicleCount {
            get {
                return _vehicleList.Count;
            }
        }

        private string _lastAddedVehicle = string.Empty;

        public string lastAddedVehicle {
            get {
                return _lastAddedVehicle;
            }
        }

        /// <summary>
        /// Duplicates are ignored and leave lastAddedVehicle unchanged.
        /// </summary>
        public void addVehicle(string name) {
            if (!_vehicleList.Contains(name)) {
                _lastAddedVehicle = name;
                _vehicleList.Add(name);
            }
        }

        public string getRandomAvailableVehicle() {
            // The upper bound is exclusive for ints, so any index from 0 to Count-1 can be picked.
            int randomIndex = UnityEngine.Random.Range(0, _vehicleList.Count);
            return _vehicleList[randomIndex];
        }

        public bool isVehicleAvailable(string name) {
            return _vehicleList.Contains(name);
        }

        private int _freeGiftIndex = 0;

        /// <summary>
        /// Each entry holds the wait in seconds since the previous collection, the base amount and
        /// the spread; the last entry repeats once it is reached.
        /// </summary>
        private readonly FreeGiftData[] _freeGifts = new FreeGiftData[] {
            new FreeGiftData(00, 115, 15),
            new FreeGiftData(180, 80, 20),
            new FreeGiftData(360, 70, 20),
            new FreeGiftData(30 * 60, 60, 20),
            new FreeGiftData(60 * 60, 50, 20 ),
            new FreeGiftData(180 * 60, 45, 20),
            new FreeGiftData(360 * 60, 40, 15)
        };

        public int getGiftIndex() {
            return _freeGiftIndex;
        }

        private System.DateTime _giftCollectedDateTime = System.DateTime.Now;

        public int getGift() {
            FreeGiftData gift = _freeGifts[_freeGiftIndex];
            _giftCollectedDateTime = System.DateTime.Now;

            // The index stops at the last entry, so gifts after the seventh keep its six-hour wait
            // and its amounts.
            if (_freeGiftIndex < _freeGifts.Length - 1) {
                ++_freeGiftIndex;
            }

            // This uses the integer overload, so the spread runs from -dispersion to dispersion-1.
            // Rounding to fives then gives the second gift 80 plus a value from -20 to 20, that is
            // 60 to 100 in steps of 5.
            float dispersion = UnityEngine.Random.Range(-gift.dispersion, gift.dispersion);
            dispersion = Mathf.Round(dispersion / 5f) * 5f;

            return gift.amount + (int)dispersion;
        }

        public int getAdsReward() {
            return 15;
        }

        public int getQuestReward() {
            // Collecting the reward also clears the active quest.
            quest = null;
            // This is an integer draw from -10 to 9, so after rounding to fives the reward is 10,
            // 15, 20, 25 or 30; for example, 8 gives 1.6, then 10, then 30.
            float dispersion = UnityEngine.Random.Range(-10, 10);
            dispersion = Mathf.Round(dispersion / 5f) * 5f;
            return 20 + (int)dispersion;
        }

        public int getGiftDelaySec() {
            // Counts from the last collection against the wait of the next gift, because getGift
            // has already advanced the index. For example, 100 s after the second gift, entry 2
            // needs 360 s, so 260 is returned.
            System.TimeSpan timeSpan = System.DateTime.Now.Subtract(_giftCollectedDateTime);
            int seconds = (int)timeSpan.TotalSeconds;

            // A clock set back to before the collection time gives -1.
            if (seconds < 0) {
                return -1;
            }

            FreeGiftData gift = _freeGifts[_freeGiftIndex];
            if (gift.delaySec <= seconds) {
                return 0;
            }
            return (gift.delaySec - seconds);
        }

        public bool hasGiftReminder() {
            // True once three gifts have been collected, when the next wait is 30 minutes or
            // longer.
            return _freeGiftIndex >= 3;
        }

        public bool gameRated = false;
        public bool conserveBatteryEnabled = false;
        public bool isContinue = false;
        public bool isContinueAllowed = false;

        public bool isInitialized = false;
        public int gameSessionCount = 0;

        public void flush() {
            // Nothing is written before init, so default field values cannot overwrite the stored
            // ones.
            if (!isInitialized) {
                return;
            }

            setFloat("version", _version);
            setInt("cups", cups);
            setInt("game_sessions", gameSessionOverall);
            setBool("reminder_enabled", isReminderEnabled);

            if (quest != null) {
                setString("quest_name", quest.name);
                // The name and the XML are stored as a pair; empty strings mean there is no quest,
                // which restore checks for.
                setString("quest_data", quest.ToXMLString());
            } else {
                setString("quest_name", string.Empty);
                setString("quest_data", string.Empty);
            }

            setString("vehicle", vehicle);

            // The list is stored as one comma-joined string, which restore splits again.
            string vlist = string.Join(",", _vehicleList.ToArray());
            setString("vehicles", vlist);

            setInt("free_gift_index", _freeGiftIndex);
            setString("free_gift_collected_time", _giftCollectedDateTime.ToString());

            setString("locale", locale);
            setBool("game_rated", gameRated);

            setBool("fx", fxEnabled);
            setBool("music", musicEnabled);
            setBool("sound", soundEnabled);
            setBool("tutorial", tutorialEnabled);
            setBool("battery", conserveBatteryEnabled);
        }

        public void init(float bundleVersion = 1f) {
            if (isInitialized) {
                return;
            }

            _version = bundleVersion;

            // A missing version key marks a first launch.
            if (!hasKey("version")) {
                // On a first launch the slot index is set to 1, and the slot and spare managers
                // write their defaults before this object writes its own.
                SlotManager.instance.index = 1;
                SpareManager.instance.initDefaults();
                SlotManager.instance.initDefaults();
                SpareManager.instance.flush();
                SlotManager.instance.flush();
                initDefaults();

                // Set before flush, because flush otherwise returns without writing.
                isInitialized = true;
                flush();
            } else {
                restore();
            }

            isInitialized = true;
        }

        public string locale = "_en-us";

        public bool fxEnabled = true;
        public bool musicEnabled = true;
        public bool soundEnabled = true;
        public bool tutorialEnabled = true;
        
        private void initDefaults() {
            UnityEngine.SystemLanguage systemLanguage = UnityEngine.Application.systemLanguage;

            // Effects default to off on Android and to on everywhere else.
            fxEnabled = UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android;

            // Languages without a case fall back to "_en-us".
            switch (systemLanguage) {
                case UnityEngine.SystemLanguage.Chinese:
                case UnityEngine.SystemLanguage.ChineseSimplified:
                case UnityEngine.SystemLanguage.ChineseTraditional:
                    locale = "_zh-cn";
                    break;
                case UnityEngine.SystemLanguage.German:
                    locale = "_de";
                    break;
                case UnityEngine.SystemLanguage.French:
                    locale = "_fr";
                    break;
                case UnityEngine.SystemLanguage.Italian:
                    locale = "_it";
                    break;
                case UnityEngine.SystemLanguage.Russian:
                    locale = "_ru";
                    break;
                case UnityEngine.SystemLanguage.Ukrainian:
                    locale = "_uk";
                    break;
                default:
                    locale = "_en-us";
                    break;
            }
            
            Console.trace("language: " + systemLanguage.ToString() + ", locale: " + locale);
        }

        private void restore() {
            cups = getInt("cups", 0);
            gameSessionOverall = getInt("game_sessions", 0);
            isReminderEnabled = getBool("reminder_enabled", false);

            string questName = getString("quest_name", string.Empty);
            string questData = getString("quest_data", string.Empty);

            if (questName != string.Empty) {
                quest = QuestFactory.restore(questName, questData);
            }

            vehicle = getString("vehicle", "FormulaOne");

            string defaultVehicles = "FormulaOne,Slot_1";
            string vlist = getString("vehicles", defaultVehicles);
            // The vehicle list is rebuilt from the comma-joined string that flush writes.
            _vehicleList = new System.Collections.Generic.List<string>(vlist.Split(','));

            // Saves without Slot_1 get it added, which matches the default list.
            if (!_vehicleList.Contains("Slot_1")) {
                Console.warning("Slot_1 added to saves");
                _vehicleList.Add("Slot_1");
            }

            _freeGiftIndex = getInt("free_gift_index", 0);
            System.DateTime now = System.DateTime.Now;
            // Without a stored time, the gift clock starts now.
            string giftCollectedDateTime = getString("free_gift_collected_time", now.ToString());
            _giftCollectedDateTime = System.DateTime.Parse(giftCollectedDateTime);

            locale = getString("locale", "_en-us");
            gameRated = getBool("game_rated", false);
            
            fxEnabled = getBool("fx", true);
            musicEnabled = getBool("music", true);
            soundEnabled = getBool("sound", true);
            tutorialEnabled = getBool("tutorial", true);
            conserveBatteryEnabled = getBool("battery", false);
        }
    }

    class FreeGiftData {
        public int delaySec = 0;
        public int amount = 0;
        public int dispersion = 0;

        public FreeGiftData() {

        }

        public FreeGiftData(int delaySec, int amount, int dispersion) {
            this.delaySec = delaySec;
            this.amount = amount;
            this.dispersion = dispersion;
        }
    }
}
