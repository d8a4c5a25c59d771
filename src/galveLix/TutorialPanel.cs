/*
 * Runs the tutorial as a sequence of slides held in _currentSlide: "" → driving → no_brakes →
 * hit_barrel → hit_obstacle. open creates two one-shot timers: a 2500 ms delay before the next
 * slide and a 5000 ms display time. Update moves the sequence on when the player tilts or slows
 * down. nextSlide reports each new slide to analytics, shows its localized text and starts the
 * display timer.
 */
using System;
using System.Collections.Generic;
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
	public class TutorialPanel : MenuPanel
	{
		private Transform stateCommonTransform;
		private Transform stateCupTransform;

		private Timer _delayTimer;
		private Timer _showTimer;

		private float _speedThreshold;
		private int _cups;
		
		private string _currentSlide = string.Empty;

		private PlayerController _player;
		
		public TutorialPanel ()
		{
		}

		public string currentSlide {
			get{
				return _currentSlide;
			}
		}

		/// <summary>
		/// Stops both timers, then runs the delay-complete handler directly. Because nextSlide has
		/// no branch for ids such as "tutorial_crash", the slide stays as given, its text is shown,
		/// and no display timer is started, so the panel stays open.
		/// </summary>
		public void gameOver (string id)
		{
			_currentSlide = id;
			
			_showTimer.reset ();
			_delayTimer.reset ();
			
			onDelayTimerComplete ();
		}

		private void nextSlide ()
		{
			if(_currentSlide == string.Empty)
			{
				_currentSlide = "tutorial_driving";
				// Driving runs with an unlimited transmission time; the hit_barrel slide sets it
				// to 8.
				_player.transmissionTime = float.MaxValue;
				MainMenu main = GalveLix.instance.mainMenu;
				main.tutorialInput.show(1);
			}
			else if(_currentSlide == "tutorial_driving")
			{
				_currentSlide = "tutorial_no_brakes";
			}
			else if(_currentSlide == "tutorial_no_brakes")
			{
				_currentSlide = "tutorial_hit_barrel";
				_player.transmissionTime = 8;
			}
			else if(_currentSlide == "tutorial_hit_barrel")
			{
				_currentSlide = "tutorial_hit_obstacle";
			}

			AnalyticsDecorator.instance.proceedTutorial (_currentSlide);

			// Both state groups are turned off and only the common one is turned back on, so this
			// path never shows StateCup.
			stateCommonTransform.gameObject.SetActive (false);
			stateCupTransform.gameObject.SetActive (false);

			stateCommonTransform.gameObject.SetActive (true);

			Transform textTransform = stateCommonTransform.FindChild ("Text");
			Text text = textTransform.GetComponent<Text> ();
			text.text = LocaleManager.getString (_currentSlide);
			
			if (_currentSlide != "tutorial_lose" && _currentSlide != "tutorial_crash") {
				_showTimer.start ();
			}
		}
		
		private void onDelayTimerComplete (CustomEvent customEvent = null)
		{
			base.open ();

			Console.trace ("onDelayTimerComplete");
			
			nextSlide ();
		}
		
		private void onShowTimerComplete (CustomEvent customEvent = null)
		{
			close ();

			// Only no_brakes chains straight into the next slide by timer; the other slides wait
			// for the conditions checked in Update.
			if (_currentSlide == "tutorial_no_brakes") {
				_delayTimer.start ();
			}
		}
		
		/// <summary>
		/// open must run before Update or gameOver, because the timers are created here. Each call
		/// builds new timers.
		/// </summary>
		public override void open (float delay = 0.0f, Dictionary<string, object> data = null)
		{
			base.open (delay,data);
			
			_player = GalveLix.instance.player;
			
			_cups = SettingManager.instance.cups;
			
			_delayTimer = new Timer (2500, 1);
			_delayTimer.addEventListener ("timerComplete", onDelayTimerComplete);
			
			
			_showTimer = new Timer (5000, 1);
			_showTimer.addEventListener ("timerComplete", onShowTimerComplete);
		}

		public override void OnEnable ()
		{
			base.OnEnable ();

			stateCommonTransform = layoutTransform.FindChild ("StateCommon");
			stateCupTransform = layoutTransform.FindChild ("StateCup");
		}

		public override void Update ()
		{
			base.Update ();
			
			if (_delay <= 0)
			{
				if(_currentSlide == string.Empty)
				{
					nextSlide();
				}
				else if(_currentSlide == "tutorial_driving")
				{
					// Advances once the x acceleration leaves the range −0.5 to 0.5, but not while
					// the current slide is still being shown.
					if(_player.acceleration.x < -0.5f || _player.acceleration.x > 0.5f)
					{
						if(_showTimer.running)
						{
							return;
						}
						if(!_delayTimer.running)
						{
							if(_currentSlide == "tutorial_driving")
							{
								MainMenu main = GalveLix.instance.mainMenu;
								main.tutorialInput.hide();
							}
							_delayTimer.start ();
						}
					}
				}
				else if(_currentSlide == "tutorial_hit_barrel")
				{
					// Triggers when speedThreshold falls compared with the previous frame, e.g. 12
					// then 9. A running display is cut short before the delay starts.
					if(_player.speedThreshold < _speedThreshold && !_delayTimer.running)
					{
						if(_showTimer.running)
						{
							onShowTimerComplete();
							_showTimer.reset();
						}
						_delayTimer.start();
					}
					_speedThreshold = _player.speedThreshold;
				}
				
				if (!gameObject.activeSelf) {
					gameObject.SetActive (true);
				}
			}
		}
	}
}
