/*
 * Base behaviour for pooled obstacles that swap a solid model for a set of broken fragments. Awake
 * caches the Solid, Broken and optional BrokenSide and SoundHit children and wraps each fragment
 * in ParticleData. explode switches to the broken model and starts a timer. Update plays a random
 * hit sound after a delay, makes the fragments blink faster and faster after four seconds and then
 * returns the object to the pool. OnDisable puts every part back so the pooled object can be
 * reused intact.
 */
using System;
using UnityEngine;

using branoren;

namespace galveLix {
	public class DestructibleObstacle : MonoBehaviour {
		/// <summary>
		/// Seconds after an explosion before the fragments start blinking; the value is shared by
		/// every obstacle.
		/// </summary>
		public static float durationLife = 4f;
        public static float shadowRatio = 0.5f;
        
		[Tooltip("Array of hit sound variations.")]
		public AudioClip[] hits;

		[Tooltip("Delay before hit sound starts playing.")]
		public float hitSoundDelay;

        protected AudioSource _hitAudioSource;
        protected Collider _collider;

        protected Renderer _solidRenderer;
        protected Transform _solidTransform;
        protected Transform _brokenTransform;
        protected Transform _brokenSideTransform;

        protected ParticleData[] _particles;
        protected float _waveBlinkCounter = 0f;
        /// <summary>
        /// -1 while the obstacle is intact; otherwise the seconds since explode was called.
        /// </summary>
        protected float _explodeCounter = -1f;
        protected bool _visible = true;

		#region Public
		
		public virtual void explode() {
			if (this._collider != null) {
				this._collider.enabled = false;
			}
            // BrokenSide fragments appear only if the solid model was on screen and effects are
            // enabled.
            if (_brokenSideTransform != null && this._solidRenderer.isVisible) {
                _brokenSideTransform.gameObject.SetActive(SettingManager.instance.fxEnabled);
            }
			_solidTransform.gameObject.SetActive(false);
			_brokenTransform.gameObject.SetActive(true);

            // The check comes after the models are swapped, so a second call still hides the solid
            // model before it throws.
            if (this._explodeCounter != -1) {
                throw new UnityException("Obstacle '" + this.name + "' arleady exploded: " + this._explodeCounter);
            }
			this._explodeCounter = 0f;
			this._waveBlinkCounter = 0;
		}

		public void playExplodeSound() {
			// A null clip means no sound has played since the last reset; once a clip is set,
			// later calls do nothing until OnDisable clears it.
			if (this._hitAudioSource.clip == null) {
				_hitAudioSource.clip = hits[UnityEngine.Random.Range(0, hits.Length)];
				_hitAudioSource.Play();
			}
		}

		#endregion
		
		#region Messages
		
        public virtual void Awake() {
			_collider = this.GetComponent<Collider>();
			
			if (this.transform.FindChild("SoundHit")) {
				_hitAudioSource = this.transform.FindChild("SoundHit").GetComponent<AudioSource>();
			}

			_solidTransform = this.transform.FindChild("Solid");
			_brokenTransform = this.transform.FindChild("Broken");

            _brokenSideTransform = this.transform.FindChild("BrokenSide");

            _solidRenderer = _solidTransform.GetComponent<Renderer>();

            int particleCount = _brokenTransform.childCount;
            if (_brokenSideTransform != null) {
                particleCount += _brokenSideTransform.childCount;
            }
			// One slot per fragment, filled with the children of Broken first and then those of
			// BrokenSide.
			_particles = new ParticleData[particleCount];
			int i = 0;

			foreach (Transform child in _brokenTransform) {				
				_particles[i++] = new ParticleData(child, UnityEngine.Random.value < shadowRatio);
			}

            if (_brokenSideTransform != null) {
                foreach (Transform child in _brokenSideTransform) {
                    _particles[i++] = new ParticleData(child, UnityEngine.Random.value < shadowRatio);
                }
            }
		}
		
        public virtual void OnDisable() {
			this._explodeCounter = -1f;
			this._visible = true;

			// Fragments are reset only if the broken model is showing, so an obstacle pooled
			// before it exploded skips this step.
			if (_brokenTransform.gameObject.activeSelf) {
				int count = -1;
				int index = -1;

				try {
					count = _particles.Length;
					for (int i = 0; i < _particles.Length; i++) {
						index = i;
						ParticleData particle = _particles[i];

						particle.reset();
					}
				} catch (System.Exception e) {
					throw new UnityException("1.0.7a - Particles reset exception in '" + this.name + "' (E=" + e.ToString() + "), particleCount=" + count + ", particleIndex=" + index);
				}
			}
			
            if (this._collider != null) {
				this._collider.enabled = true;
			}
			// Clearing the clip lets playExplodeSound play again after the object is reused.
			_hitAudioSource.clip = null;

			_solidTransform.gameObject.SetActive(true);
			_brokenTransform.gameObject.SetActive(false);

            if (_brokenSideTransform != null) {
                _brokenSideTransform.gameObject.SetActive(false);
            }
		}

        public virtual void Update() {
            if (this._explodeCounter >= 0) {
                this._explodeCounter += Time.deltaTime;

                // This runs on every frame past the delay, but the clip check in playExplodeSound
                // makes the sound play only once.
                if (this._explodeCounter > this.hitSoundDelay) {
                    this.playExplodeSound();
                }

                if (this._explodeCounter > DestructibleObstacle.durationLife) {
                    // The blink phase w advances 5 per second; with f = w + π, fragments are
                    // visible while cos(f²/2) > 0, so the on/off switches come closer together as
                    // w grows.
                    this._waveBlinkCounter += 5 * Time.deltaTime;

                    float frequency = this._waveBlinkCounter + Mathf.PI;
                    bool visibilityFlag = Mathf.Cos(frequency * frequency * 0.5f) > 0;

                    // Renderers are changed only when the visibility flips, not on every frame.
                    if (this._visible != visibilityFlag) {
                        for (int i = 0; i < this._particles.Length; i++) {
                            ParticleData particle = this._particles[i];
                            particle.meshRenderer.enabled = visibilityFlag;
                        }
                        this._visible = visibilityFlag;
                    }

                    // w passes 9 about 1.8 seconds after blinking starts, so the object is pooled
                    // roughly 5.8 seconds after it exploded.
                    if (this._waveBlinkCounter > 9) {
                        ObjectPool.poolInstance(this.gameObject);
                    }
                }
            }
        }

        #endregion
	}

	public class ParticleData {
        private Transform _transform;

        public MeshRenderer meshRenderer;
        public Rigidbody rigidbody;

        private Vector3 _localPosition;

		public ParticleData(Transform transform, bool shadowEnabled) {
			_transform = transform;
			// The starting local position is kept so that reset can return the fragment there.
			_localPosition = transform.localPosition;
			meshRenderer = transform.GetComponent<MeshRenderer>();
			rigidbody = _transform.GetComponent<Rigidbody>();
            meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            meshRenderer.receiveShadows = false;
		}

		/// <summary>
		/// Returns the current position, not the stored start; explode(float) uses it as the push
		/// direction.
		/// </summary>
		public Vector3 localPosition {
			get { return _transform.localPosition; }
		}

		public void reset() {
			_transform.localPosition = _localPosition;
			_transform.localRotation = Quaternion.identity;
			_transform.localScale = Vector3.one;
			meshRenderer.enabled = true;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
		}
    }
}
