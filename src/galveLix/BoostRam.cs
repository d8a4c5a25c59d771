/*
 * Ram boost. Activation desaturates the vehicle, plays a sound, and lowers the player's speed
 * threshold by half a transmission step and the pitch threshold by 0.35, then uncharges. Update
 * restores saturation at 0.5 per second, so full colour returns in about two seconds.
 */
using UnityEngine;

namespace galveLix
{
	public class BoostRam : Boost
	{
		public override void charge(VehicleBase vehicle)
		{
			if (_isActivated)
			{
				_isActivated = false;
				_vehicle.saturation = 1;
			}

			base.charge(vehicle);
		}

		public override void activate(PlayerController player)
		{
			base.activate(player);

			_vehicle.saturation = 0;
			GalveLix.instance.soundManager.boostRam.Play();

			player.speedThreshold -= player.transmissionStep * 0.5f;
            player.transmissionDown.Play();
            player.pitchThreshold -= 0.35f;

			uncharge();
		}

		public void Update()
		{
			if (_isActivated)
			{
                if (_vehicle.saturation < 1)
				{
                    _vehicle.saturation = Mathf.Clamp01(_vehicle.saturation + 0.5f * Time.smoothDeltaTime);
				}
				else
				{
					enabled = false;
					_isActivated = false;
				}
			}
		}
	}
}
