/*
 * Shows a floating icon for a collected booster at the booster's x position, choosing the icon by
 * name among the children of Sensors. The icon fades from opaque to clear over one second while it
 * rises two units per second and matches the player's z. Awake hides every icon, Start hides the
 * whole object until addBooster shows it, and Update hides both the icon and the object once the
 * icon has fully faded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace galveLix {

	public class BoosterScore : MonoBehaviour {

        private Transform _playerTransform;
        private Transform _sensorsTransform;
        private Transform _boosterTransform;

        #region Public

        public void addBooster(string name, Vector3 boosterPosition) {

            gameObject.SetActive(true);
            Vector3 t = transform.position;
            t.x = boosterPosition.x;
            t.y = 3.35f;
            transform.position = t;

            _boosterColor.a = 1;

			// name must match a child of Sensors; otherwise the lookup gives null and the next
			// line throws.
			_boosterTransform = _sensorsTransform.FindChild(name);
			_boosterTransform.gameObject.SetActive (true);
			_boosterImage = _boosterTransform.GetComponent<Image>(); 
			_boosterImage.color = _boosterColor;
        }

		#endregion

		#region Messages

        private Color _boosterColor;
        private Image _boosterImage;

        public void Awake() {
            _sensorsTransform = this.transform.FindChild("Sensors");
            for (int i = 0; i < _sensorsTransform.childCount; i++) {
                Transform t = _sensorsTransform.GetChild(i);
                t.gameObject.SetActive(false);
            }
            _boosterColor = Color.white;
        }

        public void Start() {
            _playerTransform = GalveLix.instance.player.transform;
            gameObject.SetActive(false);
        }

        public void Update() {
            if (_boosterColor.a == 0) {
                _boosterTransform.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }

            _boosterColor.a = Mathf.Clamp01(_boosterColor.a - 1 * Time.deltaTime);
            _boosterImage.color = _boosterColor;

            Vector3 p = _playerTransform.position;
            Vector3 t = transform.position;
            t.y += Time.deltaTime * 2f;
            t.z = p.z;
            transform.position = t;
        }
		#endregion
	}
}
