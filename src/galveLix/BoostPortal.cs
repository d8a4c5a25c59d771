/*
 * Portal boost. Activation plays a sound and starts a counter that Update advances at 10 per
 * second. The vehicle's visibility blinks until the counter reaches 14, about 1.4 s. The vehicle
 * is then shown again, and the component disables itself and uncharges.
 */
using UnityEngine;

namespace galveLix
{
	public class BoostPortal : Boost
	{
		private float _waveBlinkCounter = -1;

		public override void charge(VehicleBase vehicle)
		{
			if (_isActivated)
			{
				_isActivated = false;
				_vehicle.visible = true;
			}

			base.charge(vehicle);
		}

		public override void activate(PlayerController player)
		{
		    // The counter restarts only on a fresh activation, so a repeat call while blinking
		    // does not extend it.
		    if (!_isActivated)
		    {
		        _waveBlinkCounter = 0;
		    }

			base.activate(player);

            GalveLix.instance.soundManager.boostPortal.Play();
		}

		public void Update()
		{
			if (_isActivated)
			{
			    if (_waveBlinkCounter < 14)
			    {
			        _waveBlinkCounter += 10.0f * Time.deltaTime;
			        float vehicleBlinkTime = _waveBlinkCounter + (Mathf.PI * 2.0f / 3.0f);
			        // Squaring the phase makes the cosine change sign faster as the counter grows,
			        // so the blinks speed up.
			        bool isVisible =(Mathf.Cos(vehicleBlinkTime * vehicleBlinkTime * 0.75f) > 0.0f);
			        _vehicle.visible = isVisible;
			    }

                else
			    {
                    _vehicle.visible = true;
			        enabled = false;
			        _isActivated = false;

                    uncharge();
			    }
			}
		}
	}
}
