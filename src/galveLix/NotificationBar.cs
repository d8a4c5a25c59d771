/*
 * Base for notification bars. It uses the same open/close slide-and-scale animation as MenuPanel,
 * but on its own transform and without events or a menu bar. Update waits out any open delay, then
 * adds the frame time to a per-instance debounce counter. It then advances scale and movement
 * progress within 0..1 and deactivates the object once the squared scale reaches zero.
 * invalidateEvent accepts a button event only after more than 0.65 s has accumulated since the
 * last accepted one.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace galveLix
{	
	public class NotificationBar : MonoBehaviour
	{
		protected Transform layoutTransform;

		private float _lerpScaleIncrement = 0;
		private float _lerpScale = 0;
		
		private float _lerpMovementDirection = 0;
		private float _lerpMovementIncrement = 0;
		private float _lerpMovement = 0; 
		protected float _delay = 0;
		protected bool _isComplete = false;
		
		/// <summary>
		/// One counter per bar, unlike the static one in MenuPanel; starting at float.MaxValue lets
		/// the first click through.
		/// </summary>
		private float _eventInvalidateInterval = float.MaxValue;
		public void invalidateInputAction () 
		{
			_eventInvalidateInterval += Time.deltaTime;
		}
		
		public bool invalidateEvent () 
		{
			// At 60 fps each frame adds about 0.0167, so about 40 frames must pass after an
			// accepted click before the next is accepted.
			if (_eventInvalidateInterval > 0.65f) {
				_eventInvalidateInterval = 0f;
				return true;
			}
			return false;
		}

		
		public MainMenu mainMenu {
			get { return GalveLix.instance.mainMenu; }
		}
		
		public bool isClosed {
			get { return !gameObject.activeSelf; }
		}
		
		public bool isOpened {
			get { return gameObject.activeSelf; }
		}
		
		public bool isComplete {
			get { return _isComplete; }
		}
		
		public virtual bool patternScrollerEnabled {
			set {
				// layoutTransform is assigned in Awake, so setting this before Awake has no
				// effect.
				if (layoutTransform != null) {
					Transform maskTransform = transform.FindChild ("PatternMask");
					maskTransform.gameObject.SetActive (value);
				}
			}
		}
		
		public virtual void close () {
			_lerpMovementDirection = +512;
			_lerpMovementIncrement = -2.5f;
			_lerpScaleIncrement = -2;
			_delay = 0;
		}
		
		public virtual void open (float delay = 0, System.Collections.Generic.Dictionary<string, object> data = null) {
			_lerpMovementDirection = -512;
			_lerpMovementIncrement = 2.5f;
			_lerpScaleIncrement = 3;
			_delay = delay;
			
			gameObject.SetActive (true);
			
			if (layoutTransform != null) {
				Vector3 localPosition = layoutTransform.localPosition;
				localPosition.x = _lerpMovementDirection;
				layoutTransform.localPosition = localPosition;
				transform.localScale = new Vector3 (1, 0, 1);
			}
		}
		
		public virtual void updateLocale () 
		{}
		
		public virtual void Awake ()
		{
			layoutTransform = transform.FindChild ("ContentLayout");
		}
		
		public virtual void OnEnable ()
		{
			patternScrollerEnabled = SettingManager.instance.fxEnabled; 
		}
		
		public virtual void Update ()
		{
			if (_delay > 0) {
				_delay -= Time.deltaTime;
				return;
			}
			
			// Debounce time accrues only while the bar is active and past its open delay.
			invalidateInputAction ();
			
			_lerpScale = Mathf.Clamp01 (_lerpScale + _lerpScaleIncrement * Time.deltaTime);
			_lerpMovement = Mathf.Clamp01 (_lerpMovement + _lerpMovementIncrement * Time.deltaTime);
			
			float value = LerpEase.easeOutBack (_lerpMovement);
			Vector3 localPosition = layoutTransform.localPosition;
			localPosition.x = _lerpMovementDirection * (1 - value);
			layoutTransform.localPosition = Vector3.Lerp (layoutTransform.localPosition, localPosition, 12f * Time.deltaTime);
			
			Vector3 scale = transform.localScale;
			scale.y = Mathf.Pow (_lerpScale, 2);
			if (scale.y == 1) {
				
			}
			else if (scale.y == 0) {
				// Deactivating stops Update, which leaves the progress values at their clamped
				// ends until the next open.
				gameObject.SetActive (false);
			}
			
			transform.localScale = scale;
		}
	}
}
