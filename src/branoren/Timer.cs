using System;
using System.Collections.Generic;
using UnityEngine;

namespace branoren
{
	/// <summary>
	/// A port of AS3's flash.utils.Timer: after start() it dispatches "timer" every delay
	/// milliseconds; with repeatCount above zero it stops after that many ticks and dispatches
	/// "timerComplete" (repeatCount 0 runs until stop()). The timer is the target of its events.
	/// It ticks on the engine's frame loop in real (unscaled) time, like a Flash timer: the
	/// game-over timer runs its 3 s while slow motion scales the game's time.
	/// </summary>
	public class Timer : EventDispatcher
	{
		public const string TIMER = "timer";
		public const string TIMER_COMPLETE = "timerComplete";

		private static List<Timer> _runningTimers = new List<Timer>();
		private static TimerRunner _runner;

		private float _delay;
		private int _repeatCount;
		private int _currentCount = 0;
		private bool _running = false;
		private float _elapsed = 0f;

		public Timer(float delay, int repeatCount = 0)
		{
			_delay = delay;
			_repeatCount = repeatCount;
		}

		/// <summary>Milliseconds between ticks.</summary>
		public float delay {
			get { return _delay; }
			set { _delay = value; }
		}

		public int repeatCount {
			get { return _repeatCount; }
			set { _repeatCount = value; }
		}

		public int currentCount {
			get { return _currentCount; }
		}

		public bool running {
			get { return _running; }
		}

		/// <summary>
		/// Starts counting a full delay. A timer that completed starts over from a count of zero.
		/// </summary>
		public void start()
		{
			if (_running) {
				return;
			}
			if (_repeatCount > 0 && _currentCount >= _repeatCount) {
				_currentCount = 0;
			}
			_running = true;
			_elapsed = 0f;
			_runningTimers.Add(this);

			if (_runner == null) {
				GameObject go = new GameObject("TimerRunner");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<TimerRunner>();
			}
		}

		public void stop()
		{
			_running = false;
			_runningTimers.Remove(this);
		}

		public void reset()
		{
			stop();
			_currentCount = 0;
		}

		private void tick(float deltaMs)
		{
			_elapsed += deltaMs;
			while (_running && _elapsed >= _delay) {
				_elapsed -= _delay;
				_currentCount++;

				bool complete = _repeatCount > 0 && _currentCount >= _repeatCount;
				if (complete) {
					stop();
				}

				dispatchEvent(new CustomEvent(TIMER));

				if (complete) {
					dispatchEvent(new CustomEvent(TIMER_COMPLETE));
				}
			}
		}

		internal static void tickAll(float deltaSeconds)
		{
			Timer[] timers = _runningTimers.ToArray();
			for (int i = 0; i < timers.Length; i++) {
				if (timers[i]._running) {
					timers[i].tick(deltaSeconds * 1000f);
				}
			}
		}

		internal static void stopAll()
		{
			foreach (Timer timer in _runningTimers.ToArray()) {
				timer.stop();
			}
			_runner = null;
		}
	}

	/// <summary>
	/// The hidden object that ticks the running timers every frame. It lives across scene loads;
	/// if it is destroyed anyway, the running timers stop with it and the next start() makes a new one.
	/// </summary>
	internal class TimerRunner : MonoBehaviour
	{
		private void Update()
		{
			Timer.tickAll(Time.unscaledDeltaTime);
		}

		private void OnDestroy()
		{
			Timer.stopAll();
		}
	}
}
