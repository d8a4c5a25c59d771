/*
 * Drives a camera rig that holds separate landscape and portrait cameras, activating one by screen
 * orientation and pointing the main menu canvas at it. Field of view is set in steps from the
 * screen aspect ratio. Each physics step the rig follows the player's z at a fixed offset and
 * follows x only in portrait. It eases toward that target with a factor driven by the player's
 * clutch, and it shakes the active camera while the player is in a collision.
 */
using UnityEngine;

namespace galveLix {

	public class CameraController : MonoBehaviour {

        private Camera _landscapeCamera;
        private Camera _portraitCamera;
		private PlayerController _player;
		private Transform _cameraTransform;
        private Canvas _canvas;

        private float _shift = 0f;
        private float _lerp = 0.25f;

        #region Public

        /// <summary>
        /// Other values, such as AutoRotation, leave the current camera and field of view
        /// unchanged.
        /// </summary>
        public void changeOrientation(ScreenOrientation orientation) {
            if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight) {
                _landscapeCamera.gameObject.SetActive(true);
                _portraitCamera.gameObject.SetActive(false);
                _cameraTransform = _landscapeCamera.transform;
                _canvas.worldCamera = _landscapeCamera;

                landscapeRatio();
            } else if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
                _landscapeCamera.gameObject.SetActive(false);
                _portraitCamera.gameObject.SetActive(true);
                _cameraTransform = _portraitCamera.transform;
                _canvas.worldCamera = _portraitCamera;

                portraitRatio();
            }
        }

        private void landscapeRatio() {
            Camera camera = _landscapeCamera;
            // Wider screens get a narrower view: 1024x768 gives a ratio of 1.33 and 24 degrees,
            // and 1920x1080 gives 1.78 and 21 degrees.
            float ratio = (float)Screen.width / (float)Screen.height;
            if (ratio < 1.5f) {
                camera.fieldOfView = 24f;
            } else if (ratio < 1.6f) {
                camera.fieldOfView = 23f;
            } else if (ratio < 1.7f) {
                camera.fieldOfView = 22f;
            } else {
                camera.fieldOfView = 21f;
            }
        }

        private void portraitRatio() {
            Camera camera = _portraitCamera;
            // Taller screens get a wider view: 1080x1920 gives a ratio of 1.78 and 38 degrees.
            float ratio = (float)Screen.height / (float)Screen.width;
            if (ratio < 1.5f) {
                camera.fieldOfView = 36.0f;
            } else if (ratio < 1.6f) {
                camera.fieldOfView = 36.5f;
            } else if (ratio < 1.7f) {
                camera.fieldOfView = 37f;
            } else {
                camera.fieldOfView = 38f;
            }
            
            Console.trace("portrait Screen = " + Screen.width + "x" + Screen.height + " (" + ratio + "), fov = " + camera.fieldOfView);
        }

        #endregion

        #region Messages

        public void Awake() {
            _landscapeCamera = this.transform.FindChild("LandscapeCamera").GetComponent<Camera>();
			_portraitCamera = this.transform.FindChild("PortraitCamera").GetComponent<Camera>();
		}
		
		public void Start () {
            GalveLix galveLix = GalveLix.instance;
			_player = galveLix.player;
            _canvas = galveLix.mainMenu.GetComponent<Canvas>();

            // Depth offset kept between the player and the rig, measured once from the starting
            // layout.
            _shift = _player.transform.localPosition.z - this.transform.localPosition.z;

            // Start uses whichever camera the scene has active, without consulting the
            // orientation.
            if (_landscapeCamera.gameObject.activeSelf) {
                _cameraTransform = _landscapeCamera.transform;
                _canvas.worldCamera = _landscapeCamera;

                landscapeRatio();
            } else {
                _cameraTransform = _portraitCamera.transform;
                _canvas.worldCamera = _portraitCamera.GetComponent<Camera>();

                portraitRatio();
            }
		}
		
		public void FixedUpdate() {
			
  			if (_player.state != "crash" && _player.isCollisioned) {
                // Moves the active camera toward a random point up to 0.175 units away, a shake
                // that lasts as long as the player stays in contact outside the crash state.
                _cameraTransform.localPosition = Vector3.Lerp(_cameraTransform.localPosition, _cameraTransform.localPosition + UnityEngine.Random.insideUnitSphere * 0.175f, 25 * Time.deltaTime);
			}

            Vector3 cameraPosition = Vector3.zero; 

            // The rig follows the player sideways only in portrait, moving 17.5% of the way each
            // step and staying within x of -3 to 3; in landscape the x target stays 0.
            if (Screen.width < Screen.height) {
                cameraPosition.x = Mathf.Lerp(this.transform.position.x, _player.transform.position.x, 0.175f);
                cameraPosition.x = Mathf.Clamp(cameraPosition.x, -3, 3); 
            }

            cameraPosition.z = _player.transform.position.z - _shift;

			// Follow speed changes by clutch per second and is kept between 0.225 and 0.45 of the
			// remaining distance per step.
			_lerp = Mathf.Clamp(_lerp + _player.clutch * Time.smoothDeltaTime, 0.225f, 0.45f);
            this.transform.position = Vector3.Lerp(this.transform.position, cameraPosition, _lerp);
		}

		#endregion
	}
}
