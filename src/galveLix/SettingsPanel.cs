/*
 * Turns the settings menu's toggles and buttons into stored settings and live engine state.
 * OnEnable looks up the panel's child controls by name and sets each toggle from SettingManager.
 * Each toggle handler writes the new value back to SettingManager, shows a localized confirmation
 * in the info line and calls applyState. applyState reads the stored flags and switches the audio
 * mixer snapshot; with updateEverything set it also reapplies effects quality, locale, the
 * obstacle manager type and the frame-rate target. The other buttons open sibling panels or start
 * a purchase restore, and its result is reported through a callback that removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

using branoren;
using UnityEngine.Audio;
using System.Collections.Generic;

namespace galveLix {

	public class SettingsPanel : MenuPanel {

		/// <summary>
		/// Four snapshots, one for each on/off combination of sound and music; applyState
		/// transitions to exactly one of them.
		/// </summary>
		public AudioMixerSnapshot soundAndMusic;
		public AudioMixerSnapshot soundOnly;
		public AudioMixerSnapshot musicOnly;
		public AudioMixerSnapshot silence;

		// Config
		private Toggle soundToggleButton;
		private Toggle musicToggleButton;
		private Toggle fxToggleButton;
		private Toggle tutorialToggleButton;
		private Toggle batteryToggleButton;

		/// <summary>
		/// The text line that each handler writes its localized feedback into. It is bound in
		/// OnEnable.
		/// </summary>
		private InfoLine infoLine;

		// Platform
		private Transform languageTransform;
		/// <summary>
		/// Bound by name in OnEnable; open reads restoreTransform, so OnEnable must have run before
		/// open is called.
		/// </summary>
		private Transform restoreTransform;
		private Transform pushTransform;
		private Transform aboutTransform;

		// ======================================================
		// GETTERS / SETTERS
		// ======================================================

		public override bool patternScrollerEnabled {
			// Besides the base behaviour, shows or hides the "Bevel" child of every item in
			// FirstRow and SecondRow. Nothing happens if layoutTransform is not set yet.
			set {
				base.patternScrollerEnabled = value;

				if(layoutTransform) {

					var firstRow = layoutTransform.FindChild("FirstRow");
					var secondRow = layoutTransform.FindChild("SecondRow");

					// Every item in both rows needs a "Bevel" child, or FindChild returns null and
					// the SetActive call throws.
					foreach (Transform item in firstRow) {

						var bevel = item.FindChild("Bevel");
						bevel.gameObject.SetActive(value);
					}

					foreach (Transform item in secondRow) {
						
						var bevel = item.FindChild("Bevel");
						bevel.gameObject.SetActive(value);
					}
				}
			}
		}

		// ======================================================
		// OVERWRITE
		// ======================================================

		public override void open(float delay = 0, Dictionary<string, System.Object> data = null) {

			base.open(delay, data);

			// restore
			var btn = restoreTransform.GetComponent<Button>();
			// This is checked again on each open, so the restore button becomes usable once the
			// store reports it is initialized.
			btn.interactable = StoreKitDecorator.instance.isInitialized;
		}

		// ======================================================
		// FUNCTIONS
		// ======================================================

		public void applyState(bool updateEverything = false) {

			// Snapshot choice traced: sound on and music off skips the first branch and takes
			// soundOnly; both off falls through to silence. Every transition takes 0.5 s.
			var snd = SettingManager.instance.soundEnabled;
			var mfx = SettingManager.instance.musicEnabled;

			if(snd && mfx)		soundAndMusic.TransitionTo(0.5f);
			else if (snd)		soundOnly.TransitionTo(0.5f);
			else if (mfx)		musicOnly.TransitionTo(0.5f);
			else				silence.TransitionTo(0.5f);

			// Callers that change only audio pass false. The effects, tutorial and battery
			// handlers pass true, so all of the state below is reapplied, not just the setting
			// that changed.
			if(updateEverything) {

				// FX
				mainMenu.settingsPanel.patternScrollerEnabled = SettingManager.instance.fxEnabled;
				
				if(SettingManager.instance.fxEnabled) {

					// Effects on selects quality level 1 and a DestructibleObstacle lifetime of 4;
					// effects off selects level 0 and a lifetime of 2.
					QualitySettings.SetQualityLevel(1);
					DestructibleObstacle.durationLife = 4;
				}
				else {

					QualitySettings.SetQualityLevel(0);
					DestructibleObstacle.durationLife = 2;
				}

				GalveLix.instance.environment.fxEnabled = SettingManager.instance.fxEnabled;

				// locale
				if(SettingManager.instance.locale != LocaleManager.locale) {

					// The locale is pushed, and updateLocale is called, only when the stored
					// locale differs from the active one, so repeated calls don't relocalize.
					LocaleManager.locale = SettingManager.instance.locale;
					galveLix.updateLocale();
				}

				// tutorial on/off
				if (SettingManager.instance.tutorialEnabled) {
					
					var obstacleManager = GalveLix.instance.obstacleManager;
					var go = obstacleManager.gameObject;

					// Switching tutorial mode replaces the obstacle manager component on the same
					// GameObject with the other type. If the type already matches, nothing
					// changes, so repeated calls are harmless.
					if(obstacleManager is TutorialObstacleManager == false) {
						
						// Unity's Destroy takes effect at the end of the frame, so the old and new
						// managers both exist until then.
						Destroy(obstacleManager);
						go.AddComponent<TutorialObstacleManager>();
					}
				}
				else {
					
					var obstacleManager = GalveLix.instance.obstacleManager;
					var go = obstacleManager.gameObject;

					if(obstacleManager is TutorialObstacleManager == true) {

						Destroy(obstacleManager);
						go.AddComponent<ObstacleManager>();
					}
				}

				// battery
				if(SettingManager.instance.conserveBatteryEnabled == true) {

					// Battery saving sets a 30 fps target; otherwise the target is 60.
					Application.targetFrameRate = 30;
				}
				else {

					Application.targetFrameRate = 60;
				}
			}
		}

		private void updateState() {
		}

		// ======================================================
		// UI EVENT HANDLER
		// ======================================================

		public void soundButtonClick() {

			// The handler acts only on a real change. When the stored setting already equals the
			// toggle, nothing is saved, played or shown. The same guard opens every toggle handler
			// below.
			if(SettingManager.instance.soundEnabled == soundToggleButton.isOn)
				return;

			SettingManager.instance.soundEnabled = soundToggleButton.isOn;

			if(soundToggleButton.isOn)	infoLine.highlightedText = LocaleManager.getString("settings_sound_on");
			else						infoLine.highlightedText = LocaleManager.getString("settings_sound_off");

			// Sound affects only the mixer, so the heavier reapply is skipped.
			applyState(false);
		}

		public void musicButtonClick() {

			if(SettingManager.instance.musicEnabled == musicToggleButton.isOn)
				return;
			
			mainMenu.buttonClick.Play();
			SettingManager.instance.musicEnabled = musicToggleButton.isOn;

			if(musicToggleButton.isOn)	infoLine.highlightedText = LocaleManager.getString("settings_music_on");
			else						infoLine.highlightedText = LocaleManager.getString("settings_music_off");

			applyState(false);
		}

		public void fxButtonClick() {

			if(SettingManager.instance.fxEnabled == fxToggleButton.isOn)
				return;
			
			mainMenu.buttonClick.Play();
			SettingManager.instance.fxEnabled = fxToggleButton.isOn;
			
			if(fxToggleButton.isOn)		infoLine.highlightedText = LocaleManager.getString("settings_fx_on");
			else						infoLine.highlightedText = LocaleManager.getString("settings_fx_off");
			
			// Passing true also reapplies quality, obstacle lifetime and the environment effects
			// flag.
			applyState(true);
		}

		public void tutorialButtonClick() {
			
			if(SettingManager.instance.tutorialEnabled == tutorialToggleButton.isOn)
				return;
			
			mainMenu.buttonClick.Play();
			SettingManager.instance.tutorialEnabled = tutorialToggleButton.isOn;
			
			if(tutorialToggleButton.isOn)	infoLine.highlightedText = LocaleManager.getString("settings_tutorial_on");
			else							infoLine.highlightedText = LocaleManager.getString("settings_tutorial_off");
			
			applyState(true);
		}

		public void batteryButtonClick() {
			
			if(SettingManager.instance.conserveBatteryEnabled == batteryToggleButton.isOn)
				return;
			
			mainMenu.buttonClick.Play();
			SettingManager.instance.conserveBatteryEnabled = batteryToggleButton.isOn;
			
			if(batteryToggleButton.isOn)	infoLine.highlightedText = LocaleManager.getString("settings_battery_on");
			else							infoLine.highlightedText = LocaleManager.getString("settings_battery_off");
			
			applyState(true);
		}

		public void languageButtonClick() {

			// Each button handler goes on only when MenuPanel.invalidateEvent() returns true.
			if(MenuPanel.invalidateEvent() == false)
				return;
			
			mainMenu.buttonClick.Play();
			mainMenu.openPanel(mainMenu.languagePanel);
		}

		/// <summary>
		/// Past the gate this only plays the click sound.
		/// </summary>
		public void metricButtonClick() {
			
			if(MenuPanel.invalidateEvent() == false)
				return;
			
			mainMenu.buttonClick.Play();
		}

		// ======================================================
		// EVENT HANDLER
		// ======================================================
		
		// restore complete
		private void onPurchasesRestoreComplete(bool success) {
			
			Console.trace("onPurchasesRestoreComplete(): " + success);
			// The handler removes itself on the first result, so each restore request gets exactly
			// one message and repeated presses don't stack subscriptions.
			StoreKitDecorator.instance.onPurchasesRestoredEvent -= onPurchasesRestoreComplete;
			
			if(success) {
				infoLine.highlightedText = LocaleManager.getString("settings_restore_success");
			}
			else {
				infoLine.highlightedText = LocaleManager.getString("settings_restore_failed");
			}
		}

		public void restoreButtonClick() {
			
			if(MenuPanel.invalidateEvent() == false)
				return;
			
			Console.trace("restoreButtonClick");
			mainMenu.buttonClick.Play();

			// While a restore is running, presses only play the click: no new subscription is
			// added and restore is not called again.
			if(StoreKitDecorator.instance.isRestoreInProgress == false) {

				infoLine.highlightedText = LocaleManager.getString("settings_restore");
				
				StoreKitDecorator.instance.onPurchasesRestoredEvent += onPurchasesRestoreComplete;
				StoreKitDecorator.instance.restore();
			}
		}

		public void pushButtonClick() {
			
			if(MenuPanel.invalidateEvent() == false)
				return;
			
			Console.trace("pushButtonClick");
			mainMenu.buttonClick.Play();
		}

		public void aboutButtonClick() {

			if(MenuPanel.invalidateEvent() == false)
				return;

			mainMenu.buttonClick.Play();
			mainMenu.openPanel(mainMenu.aboutPanel);
		}

		// ======================================================
		// MONOBEHAVIOUR
		// ======================================================

		public override void OnEnable() {
			
			// Runs on every enable. It rebinds all child references by name and resyncs the
			// toggles, so the panel reflects SettingManager each time it is shown.
			base.OnEnable();
			
			// find components
			var firstRow = layoutTransform.FindChild("FirstRow");
			var secondRow = layoutTransform.FindChild("SecondRow");
			
			var infoLine = layoutTransform.FindChild("InfoLine");
			// The local infoLine holds the Transform and the field holds its InfoLine component,
			// so `this.` is needed to tell them apart.
			this.infoLine = infoLine.GetComponent<InfoLine>();
			this.infoLine.text = LocaleManager.getString("settings_label");
			
			this.languageTransform = firstRow.FindChild("LanguageButton");
			this.restoreTransform = firstRow.FindChild("RestoreButton");
			this.pushTransform = firstRow.FindChild("PushButton");
			this.aboutTransform = firstRow.FindChild("AboutButton");
			
			// The restore button is visible only in the iPhone player; elsewhere it stays hidden.
			this.restoreTransform.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);

			var musicToggleButtonTransform = secondRow.FindChild("MusicToggleButton");
			var soundToggleButtonTransform = secondRow.FindChild("SoundToggleButton");
			var tutorialToggleButtonTransform = secondRow.FindChild("TutorialToggleButton");
			var batteryToggleButtonTransform = secondRow.FindChild("BatteryToggleButton");
			var fxToggleButtonTransform = secondRow.FindChild("FxToggleButton");
			
			// toggles
			this.musicToggleButton = musicToggleButtonTransform.GetComponent<Toggle>();
			this.soundToggleButton = soundToggleButtonTransform.GetComponent<Toggle>();
			this.tutorialToggleButton = tutorialToggleButtonTransform.GetComponent<Toggle>();
			this.batteryToggleButton = batteryToggleButtonTransform.GetComponent<Toggle>();
			this.fxToggleButton = fxToggleButtonTransform.GetComponent<Toggle>();
			
			// Each toggle is set to the stored value, so the equality guards in the click handlers
			// treat a matching toggle as no change.
			this.musicToggleButton.isOn = SettingManager.instance.musicEnabled;
			this.soundToggleButton.isOn = SettingManager.instance.soundEnabled;
			this.tutorialToggleButton.isOn = SettingManager.instance.tutorialEnabled;
			this.batteryToggleButton.isOn = SettingManager.instance.conserveBatteryEnabled;
			this.fxToggleButton.isOn = SettingManager.instance.fxEnabled;
		}
	}
}
