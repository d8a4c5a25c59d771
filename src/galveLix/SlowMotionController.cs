/*
 * One-shot slow-motion dip. activate records the current time scale and fixed step, but only when
 * idle, and restarts a 0–1 ramp. Update advances the ramp at 0.55 per second, so it lasts about
 * 1.8 s, then returns to idle.
 */
using UnityEngine;

namespace galveLix
{
    public class SlowMotionController : MonoBehaviour
    {

        private float _timeScale;
        private float _fixedTimeScale;
        private float _lerp = -1;

        public void activate()
        {
            Console.trace("SlowMotionController::activate()");
            if (_lerp == -1)
            {
                _timeScale = Time.timeScale;
                _fixedTimeScale = Time.fixedDeltaTime;
            }
            _lerp = 0;
        }

        public void Update()
        {
            if(_lerp != -1)
            {
                _lerp = Mathf.Clamp01(_lerp + 0.55f * Time.deltaTime);

                // The scale is 1.01 at both ends and 0.2 at the midpoint. For example, a lerp of
                // 0.25 gives 0.2025 + 0.2 = 0.4025.
                float scale = Mathf.Pow(1.8f * (_lerp - 0.5f), 2f) + 0.2f;
                Time.timeScale = _timeScale * scale;
                Time.fixedDeltaTime = _fixedTimeScale * scale;

                if (_lerp == 1f)
                {
                    Console.trace("SlowMotionController::deactivate()");
                    _lerp = -1;
                }
            }
        }

    }
}
