/*
 * Explosive boost. Activating it saves the scene's ambient light, raises it to 1.85, plays a
 * sound, explodes concretes and uncharges at once. Update then eases the ambient light back toward
 * the saved value and disables itself once the light is no longer above that value.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
	public class BoostExplosive : Boost
	{
		private float _ambientIntensity;

		public override void charge(VehicleBase vehicle)
		{
			// Recharging during the fade snaps the ambient light back to the saved value before
			// charging again.
			if (_isActivated)
			{
				_isActivated = false;
				RenderSettings.ambientIntensity = _ambientIntensity;
			}

		    base.charge(vehicle);
		}

		public override void activate(PlayerController player)
		{
			base.activate(player);

			// boost activation
			_ambientIntensity = RenderSettings.ambientIntensity;
			RenderSettings.ambientIntensity = 1.85f;

			// sound play
			GalveLix.instance.soundManager.boostExplosive.Play();

			// explode concretes
			GalveLix.instance.obstacleManager.explodeConcretes();

			uncharge();
		}

		public void Update()
		{
			if (_isActivated)
			{
				if (RenderSettings.ambientIntensity > _ambientIntensity)
				{
					RenderSettings.ambientIntensity = Mathf.Lerp(
						RenderSettings.ambientIntensity,
                        _ambientIntensity,
						2 * Time.smoothDeltaTime
					);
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
