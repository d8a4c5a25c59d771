/*
 * Drives the player's car. Update reads steering from screen halves, mouse or the horizontal axis,
 * and eases the speed toward a target that rises by transmissionStep each time transmissionTime
 * passes. It also follows engine pitch and handles pause and unpause touches. FixedUpdate turns
 * the eased steering into lateral velocity, pins the car at ±5.85 while it scrapes a wall, and
 * calls explode once the scrape counter passes collisionTime. The string state switches between
 * normal driving, an oil drift and a crash. The vehicle and vehicleRigid setters swap the intact
 * and broken models that explode and assemble toggle. changeOrientation has to run before the
 * touch rectangles mean anything.
 */
using System;
using UnityEngine;

using branoren;

namespace galveLix
{
    public class PlayerController : ObjectBase
    {
        public const string STATE_CRASH = "crash";
        public const string STATE_UNCONTROLLABLE = "uncontrollable";
        
        public AudioSource transmissionDown;
        public AudioSource transmissionUp;
        public AudioSource oilPuddle;
        public AudioSource engineLoop;
        public AudioSource vehicleCrash;
        public AudioSource vehicleFrictionLoop;
        public AudioSource mainTheme;
        
        /// <summary>
        /// The speed that _speed eases toward. Each shift raises it, ReductionController lowers it,
        /// the vehicle setter and onAssembleComplete set it to 28 × vehicle controllability, and
        /// explode sets it to 0.
        /// </summary>
        private float _speedThreshold;
        /// <summary>
        /// Set to -1 at each shift, then rises 0.45 per second up to 1, so going from -1 to 1 takes
        /// about 4.4 seconds. The public clutch getter reports a tenth of it.
        /// </summary>
        private float _clutch;
        
        Boost _booster;
        PowerUp _powerUp;
        
        private float _speed;

        [Tooltip("Speed up/down on this value.")]
        public float transmissionStep;
        [Tooltip("Time delay before next speed up. Decreased from 6 sec.")]
        public float transmissionTime;
        [Tooltip("Time delay before car explodes after side friction.")]
        public float collisionTime;

        public Material defaultParticleMaterial;
        public Material customParticleMaterial;
        
        private Rect _buttonLeftRect;
        private Rect _buttonRightRect;
        private Rect _buttonPauseRect;
        private Rect _buttonUnpauseRect;
        
        private Transform _colliderTransform;
        
        /// <summary>
        /// Seconds since the last shift, compared against transmissionTime in Update.
        /// </summary>
        private float _nextTransmissionTime = 0f;
        
        private Material _boosterHaloMaterial;

        /// <summary>
        /// Mirrors the rigidbody's kinematic flag. While it is true, Update and FixedUpdate skip
        /// all driving logic. Setting it to false also starts the engine loop.
        /// </summary>
        public bool isAutomatic { 
            get { return _rigidbody.isKinematic; }
            set { 
                _rigidbody.isKinematic = value;
                if (!value) { engineLoop.Play(); }
            }
        }
        public float speedThreshold { 
            get { return _speedThreshold; }
            // Each write also multiplies the elapsed shift time by 0.75, which delays the next
            // shift: 4 seconds elapsed becomes 3.
            set { _speedThreshold = value; _nextTransmissionTime *= 0.75f; }
        }
        
        private float _pitchThreshold = 1f;
        public float pitchThreshold { 
            get { return _pitchThreshold; }
            set { _pitchThreshold = value; }
        }

        public float clutch { get { return 0.1f * _clutch; } }

        /// <summary>
        /// Entering the uncontrollable state always plays the oil particles. With a passability
        /// power-up enabled, the setter returns before the base state changes, so the car keeps its
        /// current state. Any other value restores a noise of 0.25 and lateral control of 9.75.
        /// Uncontrollable sets control to 0, so FixedUpdate produces no steering velocity.
        /// </summary>
        public override string state {
            set {
                if (value == STATE_UNCONTROLLABLE) {
                    _oilParticles.play();
                    if (powerUp is PowerUpPassability && powerUp.enabled) { return; }
                    _vehicle.noiseThreshold = 0.5f;
                    _controllability = 0f;
                }
                else {
                    _vehicle.noiseThreshold = 0.25f;
                    _controllability = 9.75f;
                }
                base.state = value;
            }
        }
        
        public Boost booster { get { return _booster; } }
        /// <summary>
        /// Charging makes the halo opaque white and charges the boost from the current vehicle.
        /// Uncharging only sets the halo's alpha back to 0.
        /// </summary>
        public void chargeBooster() { _boosterHaloMaterial.color = Color.white; _booster.charge(_vehicle); }
        public void unchargeBooster() { _boosterHaloMaterial.color = new Color(1f, 1f, 1f, 0f);}

        public PowerUp powerUp { get { return _powerUp; } }
        public void activatePowerUp() { _powerUp.isActive = true; }

        public float speedScore { get { return _speed * 2f; } }

        /// <summary>
        /// Negated because forward motion runs toward -z: FixedUpdate sets velocity.z to -_speed.
        /// </summary>
        public float distance { get { return -transform.position.z; } }
        public float distanceAvatar {
            get {
                // Reads the distance from the broken model's controller, so vehicleRigid must have
                // been assigned.
                VehicleRigidController rigidController = _brokenTransform.GetComponent<VehicleRigidController>();
                return rigidController.getAvatarDistance();
            }
        }

        public Transform vehicleParticle {
            set {
                MeshFilter ownerMeshFilter = value.GetComponent<MeshFilter>();
                // The collision particles render the given object's mesh with the default
                // material. The custom variant below uses the custom material and a fixed amber
                // start color.
                ParticleSystemRenderer renderer = _collisionParticles.GetComponent<ParticleSystemRenderer>();
                renderer.material = defaultParticleMaterial;
                renderer.mesh = ownerMeshFilter.mesh;
            }
        }

        public Transform vehicleParticleCustom {
            set {
                MeshFilter ownerMeshFilter = value.GetComponent<MeshFilter>();
                ParticleSystemRenderer renderer = _collisionParticles.GetComponent<ParticleSystemRenderer>();
                renderer.material = customParticleMaterial;
                renderer.mesh = ownerMeshFilter.mesh;
                _collisionParticles.startColor = new Color32(255, 200, 0, 255);
            }
        }

        private Transform _brokenTransform;
        public Transform vehicleRigid {
            get { return _brokenTransform; }
            set {
                
                // Any previous broken model goes back to the pool first. The new one starts hidden
                // and is parented under the GalveLix instance rather than the player, so it is not
                // carried along by the player's transform.
                if (_brokenTransform) { ObjectPool.poolInstance(_brokenTransform.gameObject); }
                
                _brokenTransform = value;
                _brokenTransform.gameObject.SetActive(false);
                _brokenTransform.parent = GalveLix.instance.transform;
            }
        }

        private Transform _solidTransform;
        private VehicleBase _vehicle;
        public Transform vehicle {
            get { return _solidTransform; }
            set {
                
                // The outgoing vehicle is put in its pool state and pooled before the new one is
                // attached. This depends on OnEnable having already assigned _vehicle and
                // _solidTransform from the "FormulaOne" child.
                _vehicle.poolState();
                
                ObjectPool.poolInstance(_solidTransform.gameObject);

                _solidTransform = value;
                _solidTransform.parent = transform;
                
                _vehicle = _solidTransform.GetComponent<VehicleBase>();
                _vehicle.roadState();
                
                _booster = _solidTransform.GetComponent<Boost>();
                _powerUp = _solidTransform.GetComponent<PowerUp>();
                
                Transform shortCollider = transform.FindChild("Collider");
                Transform longCollider = transform.FindChild("ColliderLong");
                
                // Formula One vehicles use the short collider, and every other type uses the long
                // one. _colliderTransform is the collider that explode, assemble and
                // isInvulnerable later switch.
                if (_vehicle.type == VehicleBase.CONTROLLER_TYPE_FORMULAONE) {
                    shortCollider.gameObject.SetActive(true);
                    longCollider.gameObject.SetActive(false);
                    _colliderTransform = shortCollider;
                }
                else {
                    shortCollider.gameObject.SetActive(false);
                    longCollider.gameObject.SetActive(true);
                    _colliderTransform = longCollider;
                }
                
                // For example, a vehicle controllability of 1.5 gives a target speed of 42.
                _speedThreshold = 28f * _vehicle.controllability;
            }
        }

        private ParticleSystem _collisionParticles;
        private PlayerParticleController _oilParticles;
        private Vector3 _collisionParticleLocalPosition;
        private Vector3 _oilParticleLocalPosition;
        private float _collisionTimeCounter = 0f;
        private int _scratchCount = 0;
        public bool isCollisioned { get { return _collisionTimeCounter > 0f; } }
        public int scratchCount { get { return _scratchCount; } }

        public void changeOrientation(ScreenOrientation orientation) {
            // Touch and mouse positions count y from the bottom of the screen. The two steering
            // halves therefore cover the lower three quarters, the pause strip covers the top
            // quarter, and unpausing accepts the whole screen.
            _buttonLeftRect = new Rect(0, 0, Screen.width * 0.5f, Screen.height * 0.75f);
            _buttonRightRect = new Rect(Screen.width * 0.5f, 0, Screen.width * 0.5f, Screen.height * 0.75f);
            _buttonPauseRect = new Rect(0, Screen.height * 0.75f, Screen.width, Screen.height * 0.25f);
            _buttonUnpauseRect = new Rect(0, 0, Screen.width, Screen.height);
        }
        
        public void assemble() {
            
            Console.warning("assemble()");
            
            Vector3 playerLocalPosition = transform.localPosition;
            // Puts the player at x = 2 and 4 units further along -z, the forward direction.
            playerLocalPosition.x = 2f;
            playerLocalPosition.z -= 4f;
            transform.localPosition = playerLocalPosition;
            
            VehicleRigidController rigidController = _brokenTransform.GetComponent<VehicleRigidController>();
            // The completion handler is subscribed before assemble is started, and the broken
            // model is given its offset to the new player position.
            rigidController.onCompleteEvent += onAssembleComplete;
            rigidController.assemble(playerLocalPosition - _brokenTransform.localPosition);
        }
        
        private void onAssembleComplete(VehicleRigidController vehicleController)
        {
            Console.trace("PlayerController::onAssembleComplete()");
            
            // Unsubscribing here means a later assemble does not call this handler twice.
            vehicleController.onCompleteEvent -= onAssembleComplete;
            
            _brokenTransform.gameObject.SetActive(false);
            _colliderTransform.gameObject.SetActive(true);
            _solidTransform.gameObject.SetActive(true);
            _speedThreshold = 28f * _vehicle.controllability;
            engineLoop.volume = 1f;
            // Setting the state goes through the override, which restores normal noise and
            // control. Setting isAutomatic to false comes last; it restarts the engine and
            // re-enables driving.
            state = STATE_INDEFINITE;
            isAutomatic = false;
        }

        /// <summary>
        /// Crashes the car: the target speed becomes zero, the broken model appears at the car's
        /// pose and is pushed by the current velocity times forceMultiplier, any wall friction
        /// effects stop, and the intact car and its collider are hidden. "gameOver" is dispatched
        /// at the end. Update keeps running its crash branch afterward.
        /// </summary>
        public void explode(float forceMultiplier) {
            state = STATE_CRASH;
            _speedThreshold = 0f;

            // The velocity is captured before the collider and model are hidden, so the broken
            // model inherits the car's motion.
            _crashVelocity = _rigidbody.velocity * forceMultiplier;
            vehicleCrash.Play();

            _brokenTransform.position = transform.position;
            _brokenTransform.rotation = transform.rotation;
            _brokenTransform.gameObject.SetActive(true);

            VehicleRigidController rigidController = _brokenTransform.GetComponent<VehicleRigidController>();
            rigidController.addForce(_crashVelocity);

            if (_collisionParticles.isPlaying)
            {
                _collisionParticles.Stop();
                vehicleFrictionLoop.Stop();
            }

            _vehicle.poolState();

            _colliderTransform.gameObject.SetActive(false);
            _solidTransform.gameObject.SetActive(false);
            
            dispatchEvent(new GameEvent("gameOver"));
        }

        public override void OnEnable()
        {
            base.OnEnable();
            
            // Finds its parts by child name: the "FormulaOne" child is the initial vehicle, and
            // the particle objects are siblings under the parent. The booster halo starts
            // transparent.
            _solidTransform = transform.FindChild("FormulaOne");
            _collisionParticles = transform.parent.FindChild("PlayerCollisionParticles").GetComponent<ParticleSystem>();
            _oilParticles = transform.parent.FindChild("PlayerOilParticles").GetComponent<PlayerParticleController>();
            _boosterHaloMaterial = transform.FindChild("BoosterHalo").GetComponent<Renderer>().material;
            _boosterHaloMaterial.color = new Color(1f, 1f, 1f, 0f);
            _vehicle = _solidTransform.GetComponent<VehicleBase>();
        }

        private Vector3 _lookAtPosition = Vector3.zero;
        public Vector3 lookAtPosition { get { return _lookAtPosition; } }
        private Vector3 _acceleration = Vector3.zero;
        public Vector3 acceleration { get { return _acceleration; } }
        private Vector3 _direction = Vector3.back;

        private Vector3 _crashVelocity;

        private float _controllability = 0f;

        private bool _isInvulnerable = false;
        /// <summary>
        /// Needs the vehicle setter to have run first, because only that setter assigns
        /// _colliderTransform.
        /// </summary>
        public bool isInvulnerable {
            get { return _isInvulnerable; }
            set {
                _isInvulnerable = value;
                // Invulnerability moves the active collider onto the Ignore Raycast layer.
                // Otherwise the active collider goes to Trigger.
                if (value) { _colliderTransform.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast"); }
                else { _colliderTransform.gameObject.layer = LayerMask.NameToLayer("Trigger"); }
            }
        }

        public void OnDrawGizmos()
        {
            GizmosLite.color = new Color(0f, 1f, 0f, 0.5f);
            // Draws the green arrow along the travel direction and the orange one along direction
            // plus steering, both scaled by speed.
            GizmosLite.drawRayArrowYZ(transform.position, _direction * _speed * 0.35f, 0.65f, 25f);
            GizmosLite.color = new Color(1f, 0.25f, 0f, 0.5f);
            GizmosLite.drawRayArrowYZ(transform.position, (_direction + _acceleration) * _speed * 0.35f, 0.65f, 25f);
        }

        private float _driftAngle = 0f;
        private void rotationDrift()
        {
            // Each fixed step adds speed × 0.25 + 8 degrees. At speed 40 that is 18° a step, so
            // after about 20 steps the angle passes 360, the spin is complete and the state
            // returns to "indefinite".
            _driftAngle += _speed * 0.25f + 8f;

            if (_driftAngle > 360f) {
                state = STATE_INDEFINITE;
                _driftAngle = 0f;
            }

            Quaternion rotation = Quaternion.AngleAxis(_driftAngle, Vector3.up);
            Quaternion interpolatedRotation = Quaternion.Lerp(_solidTransform.rotation, rotation, 0.35f);

            _rigidbody.MoveRotation(interpolatedRotation);
        }

        private void rotationStabilize(float factor)
        {
            // _direction is back, so the negation points along +z, tilted by a fifth of the
            // steering. The factor is half of the lateral velocity, and because Quaternion.Lerp
            // clamps, any value of 2 or more applies the full tilt. The result is then eased 15%
            // per step.
            Quaternion rotation = Quaternion.LookRotation(-(_direction + _acceleration * 0.2f).normalized);

            factor = Mathf.Abs(factor) / 2f;
            rotation = Quaternion.Lerp(Quaternion.identity, rotation, factor);
            Quaternion interpolatedRotation = Quaternion.Lerp(_solidTransform.rotation, rotation, 0.15f);

            _rigidbody.MoveRotation(interpolatedRotation);
        }

        private float _lerp = 0f;

        public void Update()
        {
            // While time is stopped, only a release inside the full-screen unpause rectangle is
            // checked, and it dispatches the same "paused" event used for pausing.
            if (Time.timeScale == 0f)
            {
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					for (int i = 0; i < Input.touchCount; ++i) {
						Touch touch = Input.GetTouch(i);
						switch(touch.phase) {
							case TouchPhase.Ended:
								if (_buttonUnpauseRect.Contains(touch.position)) { dispatchEvent(new CustomEvent("paused", null)); }
							break;
						}
					}
				}
				else if (Input.GetMouseButtonUp(0)) {
					if (_buttonUnpauseRect.Contains(Input.mousePosition)) { dispatchEvent(new CustomEvent("paused", null)); }
				}
			}
			else {
				if (!isAutomatic) { // Update logic
                
                if (state == STATE_CRASH) {
                    
                    // Once crashed, speed falls toward zero slowly (2.5) if the wall counter is
                    // still positive and quickly (25) otherwise. _lerp passes 0.5 after one
                    // second, and that stops the engine loop.
                    if (isCollisioned) {
                        _speed = Mathf.Lerp(_speed, _speedThreshold, 2.5f * Time.deltaTime);
                    }
                    else {
                        _speed = Mathf.Lerp(_speed, _speedThreshold, 25f * Time.deltaTime);
                    }
                    
                    _lerp = Mathf.Clamp01(_lerp + 0.5f * Time.deltaTime);
                    if (_lerp > 0.5f) {
                        if (engineLoop.isPlaying) { engineLoop.Stop(); }
                    }
                    
                    // Sound pitches follow the time scale, and the theme plays at twice that,
                    // capped at 1. The engine also fades by one unit of volume per second, then
                    // the method returns before any driving logic.
                    transmissionDown.pitch = Time.timeScale; 
                    transmissionUp.pitch = Time.timeScale; 
                    oilPuddle.pitch = Time.timeScale; 
                    engineLoop.pitch = Time.timeScale; 
                    vehicleCrash.pitch = Time.timeScale; 
                    mainTheme.pitch = Mathf.Clamp01(2f * Time.timeScale); 
                    
                    engineLoop.volume -= 1f * Time.deltaTime;
                    
                    return;
                }
                
                _speed = Mathf.Lerp(_speed, _speedThreshold, 2.5f * Time.deltaTime);
                
                // For example, speed 50 gives a target pitch of 1.5 and speed 100 gives 2.25. The
                // pitch threshold follows it at rate 1 and the engine pitch follows the threshold
                // at rate 2.5.
                float targetPitch = 1.5f * _speed / 100f + 0.75f;
                
                pitchThreshold = Mathf.Lerp(pitchThreshold, targetPitch, 1f * Time.deltaTime);
                engineLoop.pitch = Mathf.Lerp(engineLoop.pitch, pitchThreshold, 2.5f * Time.deltaTime);
                
                float direction = 0f;
                float delta = 0f;
                
                if (state != STATE_UNCONTROLLABLE) {
                    // Shifts and input both apply only while controllable, so during an oil drift
                    // the steering direction stays 0 and the elapsed shift time freezes. A shift
                    // raises the target speed, resets the clutch, adds an arrow sign and bumps the
                    // pitch by 0.5.
                    if (_nextTransmissionTime >= transmissionTime) {
                        _speedThreshold += transmissionStep;
                        _nextTransmissionTime = 0;
                        _clutch = -1f;
                        GalveLix.instance.sideWall.addItem("SignArrow");
                        transmissionUp.Play();
                        pitchThreshold += .5f;
                    }
                    else {
                        _nextTransmissionTime += Time.deltaTime;
                        _clutch = Mathf.Clamp(_clutch + 0.45f * Time.deltaTime, -1f, 1f);
                    }
                    
                    // A touch released in the top strip pauses the game. A held touch in the left
                    // half steers +1 and in the right half -1; when several touches are held, the
                    // last one examined decides.
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                        for (int i = 0; i < Input.touchCount; ++i) {
                            Touch touch = Input.GetTouch(i);
                            switch(touch.phase) {
                                case TouchPhase.Ended:
                                    if (_buttonPauseRect.Contains(touch.position)) { dispatchEvent(new CustomEvent("paused", null)); }
                                break;
                            }
                            switch(touch.phase) {
                                case TouchPhase.Began:
                                case TouchPhase.Moved:
                                case TouchPhase.Stationary:
                                    if (_buttonLeftRect.Contains(touch.position)) {
                                        direction = 1f;
                                    }
                                    else if (_buttonRightRect.Contains(touch.position)) {
                                        direction = -1f;
                                    }
                                break;
                            }
                        }
                    }
                    else {
                        if (Input.GetMouseButtonUp(0)) {
                            if (_buttonPauseRect.Contains(Input.mousePosition)) { dispatchEvent(new CustomEvent("paused", null)); }
                        }
                        
                        if (Input.GetMouseButton(0)) {
                            if (_buttonLeftRect.Contains(Input.mousePosition)) {
                                direction = 1f;
                            }
                            else if (_buttonRightRect.Contains(Input.mousePosition)) {
                                direction = -1f;
                            }
                        }
                        else {
                            // Without a mouse button held, the horizontal axis below -0.25 maps to
                            // +1 and above 0.25 to -1, matching the screen halves where left is
                            // +1.
                            if (Input.GetAxis("Horizontal") < -0.25f) {
                                direction = 1f;
                            }
                            else if (Input.GetAxis("Horizontal") > 0.25f) {
                                direction = -1f;
                            }
                        }
                    }
                    
                }
                
                // The particles follow the player, and the collision particles keep the side
                // offset set on the last wall contact.
                _collisionParticles.transform.localPosition = localPosition + _collisionParticleLocalPosition;
                _oilParticles.transform.localPosition = localPosition;
                
                // Steering eases toward its input at rate 7 while held and back toward 0 at rate 5
                // when released.
                if (direction != 0f) { delta = 7f; } else { delta = 5f; }
                _acceleration.x = Mathf.Lerp(_acceleration.x, direction, delta * Time.deltaTime);
                _vehicle.updateWheels(_direction, _acceleration);
                _vehicle.speed = _speed;
                
                }
            }
		}

		public void FixedUpdate()
        {
			if (!isAutomatic) { // Fixed Update Logic
                Vector3 velocity = new Vector3();
                
				if (state != STATE_CRASH) {
                    // Negative steering moves the car toward -x. Inside -5.8 the car moves freely
                    // and any scrape effects end, and the wall counter resets. Past that, it is
                    // pinned at -5.85. The first frame of contact adds a scratch, a cross sign,
                    // sparks and the friction loop. The counter then grows by speed × 0.075 per
                    // second, which is 3 per second at speed 40.
                    if (_acceleration.x < 0f) {
                        if (transform.localPosition.x > -5.8f) {
                            velocity.x = _controllability * _vehicle.controllability * _acceleration.x;
                            if (vehicleFrictionLoop.isPlaying) { 
                                _vehicle.noiseThreshold = 0.25f;
                                _collisionParticles.Stop();
                                vehicleFrictionLoop.Stop(); 
                            }
                            _collisionTimeCounter = 0f;
                        }
                        else {
                            if (!vehicleFrictionLoop.isPlaying) { 
                                _vehicle.noiseThreshold = 0.5f;
                                _scratchCount += 1;
                                _collisionParticleLocalPosition = new Vector3(-1.5f, 0.5f, 0f);
                                GalveLix.instance.sideWall.addItem("SignCross");
                                _collisionParticles.transform.localPosition = _collisionParticleLocalPosition;
                                _collisionParticles.Play(); 
                                vehicleFrictionLoop.Play(); 
                            }
                            _collisionTimeCounter += _speed * 0.075f * Time.deltaTime;
                            Vector3 localPosition = transform.localPosition;
                            localPosition.x = -5.85f;
                            _rigidbody.MovePosition(localPosition);
                        }
                    }
                    
                    // The same as the left wall, mirrored for the +x side at 5.8 and 5.85.
                    if (_acceleration.x > 0f) {
                        if (transform.localPosition.x < 5.8f) {
                            velocity.x = _controllability * _vehicle.controllability * _acceleration.x;
                            if (vehicleFrictionLoop.isPlaying) { 
                                _vehicle.noiseThreshold = 0.25f;
                                _collisionParticles.Stop();
                                vehicleFrictionLoop.Stop(); 
                            }
                            _collisionTimeCounter = 0f;
                        }
                        else {
                            if (!vehicleFrictionLoop.isPlaying) { 
                                _vehicle.noiseThreshold = 0.5f;
                                _scratchCount += 1;
                                _collisionParticleLocalPosition = new Vector3(1.5f, 0.5f, 0f);
                                GalveLix.instance.sideWall.addItem("SignCross");
                                _collisionParticles.transform.localPosition = _collisionParticleLocalPosition;
                                _collisionParticles.Play(); 
                                vehicleFrictionLoop.Play(); 
                            }
                            _collisionTimeCounter += _speed * 0.075f * Time.deltaTime;
                            Vector3 localPosition = transform.localPosition;
                            localPosition.x = 5.85f;
                            _rigidbody.MovePosition(localPosition);
                        }
                    }
                    
                    // explode sets the state to crash, so later steps skip this block.
                    if (_collisionTimeCounter > collisionTime) {
                        explode(1f);
                    }
                    
                   
                }
				
                // For example, control 9.75, vehicle controllability 1, full steering and speed 40
                // give 9.75 × 40 × 0.045 ≈ 17.6 sideways, while forward velocity is -40.
                velocity.x *= _speed * 0.045f;
                velocity.z = -_speed;
				
                // The oil state spins the car, and any other state tilts it toward the lateral
                // velocity.
                if (state == STATE_UNCONTROLLABLE) { rotationDrift(); }
                else { rotationStabilize(velocity.x); }
                
                if (_rigidbody.IsSleeping())
                {
                    _rigidbody.WakeUp();
                }
                
				// The velocity is eased toward the target at 8.75 per smoothed frame time instead
				// of being set outright, so steering and speed changes blend in.
				_rigidbody.velocity = Vector3.Lerp(_rigidbody.velocity, velocity, 8.75f * Time.smoothDeltaTime);
				
			}
			
		}

    }
}
