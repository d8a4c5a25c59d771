/*
 * Chooses and shows notification bars on the main menu: up to two stacked lines, or a single
 * full-width line. Awake resolves each bar from a named child and deactivates it. show clears the
 * previous choices, then either picks the continue bar alone or runs chooseFirstLine and,
 * depending on the gift index, chooseSecondLine. hide closes whatever is chosen, and restore
 * reopens the last choices with staggered delays. The three line fields are the shared state: show
 * resets them, the choosers fill them, and isVisible and isInitialized read them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using branoren;

namespace galveLix
{
    public class Notifications : MonoBehaviourDispatcher
    {
        /// <summary>
        /// The seven bars are found once in Awake. The choosers and updateLocale assume Awake has
        /// already run.
        /// </summary>
        private EarnCupsBar    _earnCupstBar;
        private FreeCupsBar    _freeCupsBar;
        private RateUsBar      _rateUsBar;
        private QuestBar       _questBar;
        private SpareBar       _spareBar;
        private WinVehicleBar  _winVehicleBar;
        private ContinueBar    _continueBar;

        /// <summary>
        /// The bars currently chosen for each slot; null means the slot is empty.
        /// </summary>
        private NotificationBar _firstLine;
        private NotificationBar _secondLine;
        private NotificationBar _fullLine;
        private bool            _isVisible;

	    public Notifications()
        {
        }

        /// <summary>
        /// Becomes true only after show or restore has chosen at least one line, not merely after
        /// Awake.
        /// </summary>
        public bool isInitialized { get { return _firstLine != null || _secondLine != null || _fullLine != null; } }

        public bool isVisible { get { return _isVisible; } }

        public MainMenu mainMenu { get { return GalveLix.instance.mainMenu; } }

        public void restore()
        {
            Console.trace("Notifications::restore()");

            // The first reopened line opens after 0.35 s and the next one 0.175 s later, at 0.525
            // s.
            float delay = 0.35f;

            // A first line marked complete, such as RateUsBar after its yes click, stays assigned
            // but is not reopened.
            if (_firstLine != null && !_firstLine.isComplete) {
                _firstLine.open(delay);
                delay += 0.175f;
            }

            if (_secondLine != null) {
                // A quest bar whose quest has since been cleared is dropped rather than opened,
                // because QuestBar.open reads the quest.
                if (_secondLine is QuestBar && SettingManager.instance.quest == null) {
                    _secondLine = null;
                } else {
                    _secondLine.open(delay);
                    delay += 0.175f;
                }
            } else {
                // When the second slot is empty, restore picks one through the non-random restore
                // branch. That bar opens at the fixed 0.35 s delay used in chooseSecondLine, not
                // at the running delay.
                chooseSecondLine(true, false);
            }

            // The full line is not counted here, unlike in show.
            _isVisible = _firstLine != null || _secondLine != null;
        }

        private void chooseFirstLine(bool isRestore, bool isPlayerRewarded)
        {
            Console.trace("chooseFirstLine(): isRestore = " + isRestore + ", isPlayerReward = " + isPlayerRewarded);

            // Priority order: a rewarded player gets earn-cups; a zero gift delay gives free-cups;
            // then rate-us when all its conditions hold; then earn-cups by chance; then free-cups
            // by chance. Otherwise the first slot stays empty.
            if (isPlayerRewarded) {
                _firstLine = _earnCupstBar;
              } else if (SettingManager.instance.getGiftDelaySec() == 0) {
                _firstLine = _freeCupsBar;
            } else {
                Console.trace("SettingManager.instance.gameRated = " + SettingManager.instance.gameRated);
                Console.trace("SettingManager.instance.lastAddedVehicle = " + SettingManager.instance.lastAddedVehicle);
                Console.trace("SettingManager.instance.vehicle = " + SettingManager.instance.vehicle);
                Console.trace("SocialDecorator.instance.distance = " + SocialDecorator.instance.distance);

                // Rate-us requires all of these: the game has not been rated, there have been more
                // than 10 sessions, the last added vehicle is the current vehicle, and the
                // distance is over 75.
                if (!SettingManager.instance.gameRated && SettingManager.instance.gameSessionOverall > 10 && SettingManager.instance.lastAddedVehicle == SettingManager.instance.vehicle && SocialDecorator.instance.distance > 75L) {
                    _firstLine = _rateUsBar;
                } else {
                    float earnCupsProbability = UnityEngine.Random.value;
                    float earnCupsThreshold = 0.40f;

                    // Example: the threshold starts at 0.40 and becomes 0.55 when cups are above
                    // 75 and below WIN_VEHICLE_PRICE. A roll of 0.5 picks earn-cups only when cups
                    // fall in that range.
                    if (SettingManager.instance.cups > 75 && SettingManager.instance.cups < MarketController.WIN_VEHICLE_PRICE) {
                         earnCupsThreshold += 0.15f;
                    }

                    Console.trace("earnCupsProbability = " + earnCupsProbability);
                    Console.trace("_earnCupstBar.isPlayerReward = " +  _earnCupstBar.isPlayerReward);
                    Console.trace("earnCupsThreshold = " + earnCupsThreshold);
                    Console.trace("AdsDecorator.instance.isAvailable = " + AdsSonicDecorator.instance.isAvailable);

                    // Earn-cups is offered by chance only when the reward flag is not already set,
                    // there have been more than 5 sessions, and an ad is available.
                    if (!_earnCupstBar.isPlayerReward && SettingManager.instance.gameSessionOverall > 5 && AdsSonicDecorator.instance.isAvailable && earnCupsProbability < earnCupsThreshold) {
                        _firstLine = _earnCupstBar;
                    } else {
                        float freeCupsProbability = UnityEngine.Random.value;

                        Console.trace("freeCupsProbability = " + freeCupsProbability);
                        Console.trace("SettingManager.instance.getGiftDelaySec() = " + SettingManager.instance.getGiftDelaySec());

                        // The zero-delay case was handled above. A positive delay gives free-cups
                        // when the roll is under 0.65, and otherwise the slot stays empty.
                        if (SettingManager.instance.getGiftDelaySec() > 0 && freeCupsProbability < 0.65) {
                            _firstLine = _freeCupsBar;
                        }
                    }

                }
            }

            // The flag can only go from false to true here. Once set, later non-rewarded calls
            // leave it set, and it blocks the random earn-cups branch.
            if (!_earnCupstBar.isPlayerReward) {
                _earnCupstBar.isPlayerReward = isPlayerRewarded;
            }

            if (_firstLine != null) {
                _firstLine.open();
            }
        }

        private void chooseSecondLine(bool isRestore, bool isPlayerRewarded)
        {
            Console.trace("chooseSecondLine(): isRestore = " + isRestore + ", isPlayerReward = " + isPlayerRewarded);

            // An already chosen second line is kept; only an empty slot is filled.
            if (_secondLine == null) {
                if (isPlayerRewarded) {
                    _secondLine = _winVehicleBar;
                } else if (isRestore) {
                    // The restore path has no randomness: the win-vehicle bar when the price is
                    // affordable, otherwise the quest bar when a quest exists, otherwise nothing.
                    if (SettingManager.instance.cups >= MarketController.WIN_VEHICLE_PRICE) {
                        _secondLine = _winVehicleBar;
                    } else if (SettingManager.instance.quest != null) {
                        _secondLine = _questBar;
                    }
                } else {
                    // Normal order: win-vehicle if affordable; else quest on a roll under 0.5;
                    // else spare if the session has one; else win-vehicle on a roll under 0.65
                    // when cups are at least 5.
                    if (SettingManager.instance.cups >= MarketController.WIN_VEHICLE_PRICE) {
                        _secondLine = _winVehicleBar;
                    } else {
                        float questProbability = UnityEngine.Random.value;
                        Console.trace("SettingManager.instance.quest = " + SettingManager.instance.quest);
                        Console.trace("questProbability = " + questProbability);

                        if (SettingManager.instance.quest != null && questProbability < 0.5f) {
                            _secondLine = _questBar;
                        } else {
                            Console.trace("GalveLix.instance.hasSessionSpare = " + GalveLix.instance.hasSessionSpare);
                            if (GalveLix.instance.hasSessionSpare) {
                                _secondLine = _spareBar;
                            } else {
                                float winVehicleProbability = UnityEngine.Random.value;
                                Console.trace("SettingManager.instance.cups = " + SettingManager.instance.cups);
                                Console.trace("winVehicleProbability = " + winVehicleProbability);

                                if (SettingManager.instance.cups >= 5 && winVehicleProbability < 0.65f) {
                                    _secondLine = _winVehicleBar;
                                }
                            }
                        }
                    }
                }
            }

            if (_secondLine != null) {
                _secondLine.open(0.35f);
            }
        }

        private void chooseFullLine(bool isRestore)
        {
            Console.trace("chooseFullLine(): " + isRestore);

            // The continue bar is the only candidate for the full-width slot.
            if (_fullLine == null) {
                _fullLine = _continueBar;
            }

            if (_fullLine != null) {
                _fullLine.open();
            }
        }

        public void show(bool isPlayerRewarded = false)
        {
            Console.trace("Notifications::show()");

            // Clears the previous picks so bars chosen by an earlier show are not carried over.
            _firstLine  = null;
            _secondLine = null;
            _fullLine   = null;

            if (isPlayerRewarded) {
                GalveLix.instance.soundManager.platinumBonusAdd.Play();
            }

            Console.trace("SettingManager.instance.isContinue: " + SettingManager.instance.isContinue);
            Console.trace("SettingManager.instance.isContinueAllowed: " + SettingManager.instance.isContinueAllowed);
            Console.trace("SettingManager.instance.cups: " + SettingManager.instance.cups);

            // When continuing is allowed but not yet taken, only the full line is chosen, and the
            // first and second slots stay null.
            if (SettingManager.instance.isContinueAllowed && !SettingManager.instance.isContinue) {
                chooseFullLine(false);
            } else {
                chooseFirstLine(false, isPlayerRewarded);

                // The second line is considered only when the gift index is positive.
                if (SettingManager.instance.getGiftIndex() > 0)
                    chooseSecondLine(false, isPlayerRewarded);
            }

            AnalyticsDecorator.instance.showNotification(_firstLine);
            AnalyticsDecorator.instance.showNotification(_secondLine);

            _isVisible = _firstLine != null || _secondLine != null || _fullLine != null;
        }

        public void hide()
        {
            if (_firstLine != null)  _firstLine.close();
            if (_secondLine != null) _secondLine.close();
            if (_fullLine != null)   _fullLine.close();

            // The chosen lines stay assigned, so restore can reopen them later.
            _isVisible = false;
        }

        public void updateLocale()
        {
            // Runs only after a line has been chosen. The continue bar is not refreshed here.
            if (isInitialized) {
                _freeCupsBar.updateLocale();
                _rateUsBar.updateLocale();
                _earnCupstBar.updateLocale();
                _questBar.updateLocale();
                _spareBar.updateLocale();
                _winVehicleBar.updateLocale();
            }
        }

        public void Awake()
        {
            // Child names must match exactly, because each lookup's result is used directly.
            _freeCupsBar    = transform.FindChild("FreeCupsLine").GetComponent<FreeCupsBar>();
            _rateUsBar      = transform.FindChild("RateUsLine").GetComponent<RateUsBar>();
            _earnCupstBar   = transform.FindChild("EarnCupstLine").GetComponent<EarnCupsBar>();
            _questBar       = transform.FindChild("QuestLine").GetComponent<QuestBar>();
            _spareBar       = transform.FindChild("SpareLine").GetComponent<SpareBar>();
            _winVehicleBar  = transform.FindChild("WinVehicleLine").GetComponent<WinVehicleBar>();
            _continueBar    = transform.FindChild("ContinueLine").GetComponent<ContinueBar>();

            _freeCupsBar.gameObject.SetActive(false);
            _rateUsBar.gameObject.SetActive(false);
            _earnCupstBar.gameObject.SetActive(false);
            _questBar.gameObject.SetActive(false);
            _spareBar.gameObject.SetActive(false);
            _winVehicleBar.gameObject.SetActive(false);
            _continueBar.gameObject.SetActive(false);
        }
    }
}
