/*
 * Drives the in-race indicators: a boost slot showing one of four named boost children, and a
 * power-up icon, each pulsing while its flag is set. setBoostType hides all four children,
 * activates the named one and caches its background and icon images. Update fades the icon alpha
 * along a sine wave while the boost is active. setPowerUp shows or hides the power-up image and
 * restarts its cosine blink. Update replaces the base slide-and-scale animation entirely.
 */
using UnityEngine;
using branoren;
using UnityEngine.Purchasing;
using UnityEngine.UI;


namespace galveLix
{
	public class SensorPanel : MenuPanel
	{
		private Transform _boostTransform;
		private Transform _boostRam;
		private Transform _boostPortal;
		private Transform _boostWeapon;
		private Transform _boostExplosive;

		private Image _boostImage;
		private Image _boostImageActive;
		private Image _powerUpImage;
		
		private float _boostWave = 0;
		private bool _isBoostActive = false;
		private bool _isBoostUsed = false;
		private bool _isPowerUpActive = false;
		private float _powerUpWave = 0;

		public void setBoost (bool active)
		{
			_isBoostActive = active;
			// Resetting the wave makes the pulse start again from alpha 0.
			_boostWave = 0;
		}

		public void setBoostType (string name) 
		{
			resetBoostType ();

			// The name must match a child; resetBoostType has just hidden all four, so only this
			// one stays visible.
			Transform boostTransform = transform.FindChild (name);
			boostTransform.gameObject.SetActive (true);
			
			_boostImageActive = boostTransform.FindChild ("Icon").GetComponent<Image> ();
			_boostImage = boostTransform.GetComponent<Image> ();
			_boostImageActive.color = new Color (1, 1, 1, 0);
			_boostImage.color = new Color (1, 1, 1, 1);
		}

		public void resetBoostType () 
		{
			_boostRam.gameObject.SetActive (false);
			_boostPortal.gameObject.SetActive (false);
			_boostWeapon.gameObject.SetActive (false);
			_boostExplosive.gameObject.SetActive (false);
			
			_boostImage = null;
			_boostImageActive = null;
		}

		public void setPowerUp (bool active)
		{
			_isPowerUpActive = active;
			_powerUpImage.gameObject.SetActive (active);
			if (active) {
				_powerUpImage.color = Color.white;
				_powerUpWave = 0;
			}
		}
		
		public override void Awake ()
		{
		}

		public override void OnEnable ()
		{
			Transform powerUpIcon = transform.FindChild ("PowerUpIcon");
			_powerUpImage = powerUpIcon.GetComponent<Image> ();

			_boostRam = transform.FindChild ("BoostRam");
			_boostPortal = transform.FindChild ("BoostPortal");
			_boostWeapon = transform.FindChild ("BoostWeapon");
			_boostExplosive = transform.FindChild ("BoostExplosive");
		}

		public override void Update ()
		{
			if (_boostImage != null) {
				if (_isBoostActive == true) {
					_boostWave += 6 * Time.deltaTime;
					// At 6 radians per second one cycle lasts about 1.05 s; negative sine values
					// pass through as alpha.
					var value = Mathf.Sin (_boostWave);
					_boostImageActive.color = new Color (1, 1, 1, value);
				}
				else {
					_boostImageActive.color = new Color (1, 1, 1, 0);
				}
			}


			if (_isPowerUpActive) {
				_powerUpWave += Time.deltaTime * 4;
				var powerUpColor = _powerUpImage.color;
				// Maps the cosine to 0..1: alpha starts at 1 and first reaches 0 when the wave
				// hits π, about 0.79 s later.
				powerUpColor.a = 0.5f * Mathf.Cos (_powerUpWave) + 0.5f;
				_powerUpImage.color = powerUpColor;
			}
		}
	}
}
