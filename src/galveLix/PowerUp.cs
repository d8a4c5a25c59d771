/*
 * Base for timed power-ups. Setting isActive enables or disables the component, resets the
 * countdown to EffectTime seconds, caches the player and updates the sensor panel. Update counts
 * down and switches the power-up off when the time runs out.
 */
using UnityEngine;

namespace galveLix
{
    public abstract class PowerUp : MonoBehaviour
    {
        public const float EffectTime = 14.922565f;
        protected PlayerController _player;

        protected float _currentTime;

        private bool _isActive;

        public virtual bool isActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                _isActive = value;
                enabled = value;
                // The reset happens for both true and false, so a subclass that re-enables itself
                // after switching off starts a fresh countdown.
                _currentTime = EffectTime;
                _player = GalveLix.instance.player;

                GalveLix.instance.mainMenu.sensorPanel.setPowerUp(value);
            }
        }

        public void Awake()
        {
            enabled = false;
        }

        public virtual void Update()
        {
            if(_currentTime > 0)
            {
                _currentTime -= Time.deltaTime;

                if(_currentTime <= 0)
                {
                    isActive = false;
                }
            }
        }

    }
}
