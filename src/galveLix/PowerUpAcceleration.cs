/*
 * Acceleration power-up. Each toggle plays the downshift sound and lowers the pitch threshold by
 * 0.35. While enabled, Update raises the player's speed threshold by 0.5 per second.
 */
namespace galveLix
{
    using UnityEngine;

    public class PowerUpAcceleration : PowerUp
    {
        public override bool isActive
        {
            set
            {
                base.isActive = value;

                _player.transmissionDown.Play();
                _player.pitchThreshold -= 0.35f;
            }
        }

        public override void Update()
        {
            base.Update();

            _player.speedThreshold += Time.deltaTime * 0.5f;
        }
    }
}
