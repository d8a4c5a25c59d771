/*
 * Animates a pedestrian in one of two modes chosen at each enable. In the first, the pedestrian
 * turns to face the player for 2.5 seconds. In the other, the avatar child bobs and squashes on a
 * sine wave. During the half of each bob cycle where that sine is positive, the pedestrian walks
 * along z on a cosine path between -9.5 and 9.5 and turns toward the way it is heading. OnDisable
 * resets the transforms so a pooled instance starts clean.
 */
using System;

using UnityEngine;
using branoren;

namespace galveLix
{
    public class PedestrianController : MonoBehaviour
    {
        private float _speed;
        
        private Transform _avatarTransform;
        private Transform _playerTransform;
        
        private float _animationTime;
        private float _movementTime;

        public void Awake()
        {
            _avatarTransform = transform.FindChild("Avatar");
        }
        
        public void OnEnable()
        {
            // About 35% of enables start in the facing mode with the animation clock at zero. The
            // rest start bobbing at a random phase between 0 and 1 second.
            if (UnityEngine.Random.value < 0.35f) {
                 PlayerController player = GalveLix.instance.player;
                _playerTransform = player.transform;
                _animationTime = 0f;
            }
            else {
                _animationTime = UnityEngine.Random.value;
            }
            
            // Walking speed falls between 0.1 and 0.2. In the code shown it only sets the sign of
            // the step test, so it never changes how far the pedestrian moves.
            _speed = 0.1f + UnityEngine.Random.value * 0.1f;
            // A random phase from 0 to 2π, so pedestrians start at different points of the -9.5 to
            // 9.5 path.
            _movementTime = UnityEngine.Random.value * 2f * Mathf.PI;
        }
        
        public void OnDisable()
        {
            transform.localRotation = Quaternion.identity;
            
            _avatarTransform.localPosition = Vector3.zero;
            _avatarTransform.localScale = Vector3.one;
            
            _playerTransform = null;
        }
        
        public void Update()
        {
            if (_playerTransform != null)
            {
                transform.LookAt(_playerTransform);
                _animationTime += Time.deltaTime;
                // After 2.5 seconds of facing the player, the target is dropped and the clock
                // reset, so the pedestrian switches to bobbing from phase zero.
                if (_animationTime > 2.5f) {
                    _playerTransform = null;
                    _animationTime = 0f;
                }
            }
            else
            {
                
                _animationTime += Time.deltaTime;
                
                Vector3 avatarLocalPosition = _avatarTransform.localPosition;
                // At 14 radians per second, a bob lasts about 0.45 seconds, and the avatar height
                // swings between 0 and 0.4.
                avatarLocalPosition.y = 0.2f + Mathf.Sin(_animationTime * 14f) * 0.2f;
                Vector3 avatarLocalScale = _avatarTransform.localScale;
                // x is half a cycle out of phase with y, so the avatar widens while it flattens.
                // Both scales stay between 0.8 and 1.0, and z copies x.
                avatarLocalScale.x = 0.9f + Mathf.Sin(Mathf.PI + _animationTime * 14f) * 0.1f;
                avatarLocalScale.y = 0.9f + Mathf.Sin(_animationTime * 14f) * 0.1f;
                avatarLocalScale.z = avatarLocalScale.x;
                _avatarTransform.localPosition = avatarLocalPosition;
                _avatarTransform.localScale = avatarLocalScale;
                
                float dir = Mathf.Sin(_animationTime * 14f) * _speed;
                
                // speed is always positive, so this holds exactly when the bob's sine is positive.
                // The pedestrian therefore advances only during half of each bob.
                if (dir > 0f)
                {
                    _movementTime += Time.deltaTime;
                    
                    // z = 9.5·cos(t). When sin(t) > 0 the cosine is falling, so z is moving toward
                    // -9.5.
                    float position = 9.5f * Mathf.Cos(_movementTime);
                    float sin = Mathf.Sin(_movementTime);
                    
                    // The 180° turn is chosen while z is falling and 0° while it rises, easing at
                    // 3.5 per second so the turn looks smooth.
                    if (sin > 0f) {
                        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.AngleAxis(180f, Vector3.up), 3.5f * Time.deltaTime);
                    }
                    else {
                        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.AngleAxis(0f, Vector3.up), 3.5f * Time.deltaTime);
                    }
                    
                    Vector3 localPosition = transform.localPosition;
                    localPosition.z = position;
                    transform.localPosition = localPosition;
                }
            }
        }
    }
}
