using System;
using UnityEngine;
using UnityEngine.UI;

namespace branoren
{
	/// <summary>
	/// The full-screen fade curtain of a scene (a black Image on the object "ScreenOverlay", if
	/// the scene gives it one). A scene starts covered; unless a fade is asked for before its
	/// first frame, it uncovers itself (fadeOut) on Start.
	/// fadeIn covers the screen and fadeOut uncovers it, each after delay seconds over duration
	/// seconds, in scaled time, or in real time when ignoreTimeScale is true (the calls made
	/// from the finish menu, where slow motion may still scale the time). When a fade ends,
	/// onCompleteEvent is called and "complete" is dispatched.
	/// objectEnabled is true while the curtain is up or fading: input is blocked meanwhile.
	/// </summary>
	public class ScreenOverlay : MonoBehaviourDispatcher
	{
		public const string COMPLETE = "complete";

		private static ScreenOverlay _instance;

		public static ScreenOverlay instance {
			get {
				if (_instance == null) {
					_instance = new GameObject("ScreenOverlay").AddComponent<ScreenOverlay>();
				}
				return _instance;
			}
		}

		public Action onCompleteEvent;

		private Image _image;
		private float _alpha = 1f;
		private bool _objectEnabled = true;
		private bool _fading = false;
		private bool _fadeRequested = false;
		private float _fromAlpha;
		private float _toAlpha;
		private float _delay;
		private float _duration;
		private float _time;
		private bool _ignoreTimeScale;

		public bool objectEnabled {
			get { return _objectEnabled; }
		}

		public void Awake()
		{
			_instance = this;
			_image = GetComponent<Image>();
			apply();
		}

		public void Start()
		{
			if (!_fadeRequested) {
				fadeOut();
			}
		}

		public void OnDestroy()
		{
			if (_instance == this) {
				_instance = null;
			}
		}

		public void fadeIn(float duration = 0.5f, float delay = 0f, bool ignoreTimeScale = false)
		{
			fade(1f, duration, delay, ignoreTimeScale);
		}

		public void fadeOut(float duration = 0.5f, float delay = 0f, bool ignoreTimeScale = false)
		{
			fade(0f, duration, delay, ignoreTimeScale);
		}

		private void fade(float toAlpha, float duration, float delay, bool ignoreTimeScale)
		{
			_fadeRequested = true;
			_fading = true;
			_objectEnabled = true;
			_fromAlpha = _alpha;
			_toAlpha = toAlpha;
			_duration = duration;
			_delay = delay;
			_time = 0f;
			_ignoreTimeScale = ignoreTimeScale;

			if (_delay <= 0f && _duration <= 0f) {
				step(0f);
			} else {
				apply();
			}
		}

		public void Update()
		{
			if (_fading) {
				step(_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
			}
		}

		private void step(float deltaTime)
		{
			_time += deltaTime;

			float t = _duration > 0f ? Mathf.Clamp01((_time - _delay) / _duration) : (_time >= _delay ? 1f : 0f);
			_alpha = Mathf.Lerp(_fromAlpha, _toAlpha, t);

			if (t >= 1f) {
				_fading = false;
				_objectEnabled = _toAlpha > 0f;
				apply();

				if (onCompleteEvent != null) {
					onCompleteEvent();
				}
				dispatchEvent(new CustomEvent(COMPLETE));
			} else {
				apply();
			}
		}

		private void apply()
		{
			if (_image != null) {
				Color color = _image.color;
				color.a = _alpha;
				_image.color = color;
				_image.enabled = _objectEnabled;
			}
		}
	}
}
