/*
 * Weapon boost with three shots per charge. While a vehicle is held, Update casts a 12-unit ray
 * backward along this object's forward axis against the Trigger layer. A newly hit object with a
 * ConcreteController is exploded, and activate fires a shot. Each shot places a pooled flash light
 * partway to the target, dims ambient to 0.85 and plays a sound. Update fades both back and
 * returns the light to the pool. The component is disabled once no vehicle remains. The third shot
 * uncharges, which drops the vehicle and ends targeting.
 */
using branoren;
using UnityEngine;

namespace galveLix
{
	public class BoostWeapon : Boost
	{
		private int _bulletCount;

		private float _ambientIntensity;

		private Light _light;

		private Transform _target;

		private float _feelerLength = 12.0f;

		/**
		 * Меткой заряда бустера заново.
		 */
		public override void charge(VehicleBase vehicle)
		{
			base.charge(vehicle);

			// Each charge resets to three shots and clears the remembered target.
			_bulletCount = 3;
			_target = null;
		}

		public override void uncharge ()
		{
			base.uncharge ();
			// Dropping the vehicle stops Update's raycast, while a flash already fading can still
			// finish.
			_vehicle = null;
		}

		public override void activate(PlayerController player)
		{
			_bulletCount--;

		    // A flash still fading from the previous shot goes back to the pool before a new one
		    // is taken.
		    if (_light != null) {
		        ObjectPool.poolInstance(_light.gameObject);
		    }

			// Ambient is saved only when no flash is active, so a quick second shot does not store
			// the dimmed 0.85 as the value to restore.
			if (_light == null) {
				_ambientIntensity = RenderSettings.ambientIntensity;
			}
			RenderSettings.ambientIntensity = 0.85f;

			GameObject go = ObjectPool.getInstance("WeaponFlash", true);

            Transform flashTransform = go.transform;

            _light = go.GetComponent<Light>();
			_light.intensity = 1.65f;

            // The flash sits 65% of the way from this object to the target, at a fixed height of
            // 2.
            Vector3 pos = Vector3.Lerp(
                transform.position,
                _target.position,
                0.65f
            );

            pos.y = 2f;

		    flashTransform.SetParent(transform, false);
		    flashTransform.position = pos;

			GalveLix.instance.soundManager.boostWeapon.Play();

			_target = null;
			if (_bulletCount <= 0)
			{
				uncharge();
			}
		}

        public override void Awake()
        {
            base.Awake();
            if (!ObjectPool.hasInstance("WeaponFlash")) {
                ObjectPool.poolInstanceFromResourses("WeaponFlash", 2);
            }
        }

        public void OnDrawGizmos()
        {
            if (_vehicle != null) {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(
                    _vehicle.transform.position,
                    _vehicle.transform.position + (transform.forward * -1) * _feelerLength
                );
            }
        }

		public void Update()
		{
		    if (_vehicle != null) {
		        Ray feeler = new Ray(
		            _vehicle.transform.position,
                    transform.forward * -1
                );

                RaycastHit hit;
                if (
                    Physics.Raycast(
                        feeler,
                        out hit,
                        _feelerLength,
                        1 << LayerMask.NameToLayer("Trigger")
                    )
                    && hit.transform != _target
                ) {
		            _target = hit.transform;

                    ConcreteController controller = _target.GetComponent<ConcreteController>();
                    if (controller != null) {
                        controller.explode(0.35f);
                        activate(null);
                    }
		        }
		    }

		    if (_light != null)
		    {
		        RenderSettings.ambientIntensity = Mathf.Lerp(
		            RenderSettings.ambientIntensity,
		            _ambientIntensity,
		            2f * Time.smoothDeltaTime
		        );

		        _light.intensity = Mathf.Lerp(
		            _light.intensity,
		            0,
		            4f * Time.smoothDeltaTime
		        );

		        if (_light.intensity <= 0.05f)
		        {
		            ObjectPool.poolInstance(_light.gameObject);
		            RenderSettings.ambientIntensity = _ambientIntensity;
		            // The component stays enabled only while the boost still holds a vehicle to
		            // scan with.
		            enabled = _vehicle != null;
		            _light = null;
		        }
		    }
		}
	}
}
