/*
 * Fly power-up. Turning it on makes the player invulnerable and raises the vehicle model from its
 * clearance height to two units above, over half a second with an ease-in-out curve. Turning it
 * off removes invulnerability, keeps the component running and lowers the model back. The
 * component disables itself once the lerp returns to zero.
 */
namespace galveLix
{
    using UnityEngine;

    public class PowerUpFly : PowerUp
    {
        private Transform _solidTransform;

        private VehicleBase _vehicle;

        private Vector3 _fromPosition;
        private Vector3 _destPosition;

        private float _lerpIncrement;
        private float _lerp;

        public override bool isActive
        {
            set
            {
                base.isActive = value;

                _player.isInvulnerable = value;

                if (value)
                {
                    _solidTransform = _player.vehicle;
                    _vehicle = _solidTransform.GetComponent<VehicleBase>();
                    _fromPosition = new Vector3(0, _vehicle.clearence, 0);
                    _destPosition = new Vector3(0, _vehicle.clearence + 2, 0);
                    _lerpIncrement = 2;

                    _player.transmissionUp.Play();
                }
                else
                {
                    // The base setter has just disabled the component, and re-enabling it lets
                    // Update run the descent.
                    enabled = true;
                    _lerpIncrement = -2;

                    _player.transmissionDown.Play();
                }
            }
        }

        /// <summary>
        /// Cosine ease with a slow start and a slow end: 0 maps to 0, 0.5 to 0.5 and 1 to 1.
        /// </summary>
        private float easeInOut(float x)
        {
            return 0.5f * Mathf.Cos(Mathf.PI + Mathf.PI * x) + 0.5f;
        }

        public override void Update()
        {
            base.Update();

            if (_player != null)
            {
                _lerp = Mathf.Clamp01(_lerp + _lerpIncrement * Time.deltaTime);

                _solidTransform.localPosition = Vector3.Lerp(_fromPosition, _destPosition, easeInOut(_lerp));

                if (_lerp == 0)
                {
                    enabled = false;
                }
            }
        }
    }
}
