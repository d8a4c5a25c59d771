// Stand-in for Unity's UnityEngine.Time: frame and fixed-step clocks advanced by StandIn.Frame; deltaTime is scaled (0 while
// timeScale is 0) and returns fixedDeltaTime inside FixedUpdate.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time, _unscaledTime, _fixedTime, _levelLoadTime;
		internal static float _deltaTime, _unscaledDeltaTime, _smoothDeltaTime;
		internal static bool _inFixedStep;
		internal static int _frameCount;
		private static float _timeScale = 1f;
		private static float _fixedDeltaTime = 0.02f;

		public static float time { get { return (float)(_inFixedStep ? _fixedTime : _time); } }
		public static float deltaTime { get { return _inFixedStep ? _fixedDeltaTime : _deltaTime; } }
		public static float smoothDeltaTime { get { return _inFixedStep ? _fixedDeltaTime : _smoothDeltaTime; } }
		public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = Math.Max(value, 0.0001f); } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float timeSinceLevelLoad { get { return (float)(_time - _levelLoadTime); } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = Math.Max(value, 0f); } }
		public static int frameCount { get { return _frameCount; } }

		internal static void BeginFrame(float dt)
		{
			_frameCount++;
			_unscaledDeltaTime = dt;
			_unscaledTime += dt;
			// No cap is applied, so a long dt passes through whole, whereas Unity limits deltaTime
			// by Time.maximumDeltaTime.
			_deltaTime = dt * _timeScale;
			_time += _deltaTime;
			_smoothDeltaTime = _frameCount == 1 ? _deltaTime : _smoothDeltaTime + (_deltaTime - _smoothDeltaTime) * 0.2f;
		}

		internal static void Reset()
		{
			_time = _unscaledTime = _fixedTime = _levelLoadTime = 0;
			_deltaTime = _unscaledDeltaTime = _smoothDeltaTime = 0f;
			_inFixedStep = false;
			_frameCount = 0;
			_timeScale = 1f;
			_fixedDeltaTime = 0.02f;
		}
	}
}
