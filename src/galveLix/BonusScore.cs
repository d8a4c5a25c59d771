/*
 * Shows a floating cup-count label where a bonus was picked up, then fades it out over one second
 * while it rises and stays at the player's depth. addCups places the label and resets it, Update
 * animates and hides it, and Start caches the text and player and hides the object until its first
 * use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace galveLix {

	public class BonusScore : MonoBehaviour {

        private Transform _playerTransform;

		#region Public

        public void addCups(int count, Vector3 bonusPosition) {

            gameObject.SetActive(true);
            Vector3 t = transform.position;
            t.x = bonusPosition.x;
            t.y = 3.25f;
            transform.position = t;

            // Full opacity restarts the one-second fade in Update.
            _labelColor.a = 1;
            _labelText.text = "" + count;
            _labelText.color = _labelColor;
        }

		#endregion

		#region Messages

		private Color _labelColor;
        private Text _labelText;

        public void Start() {
            _playerTransform = GalveLix.instance.player.transform;

            _labelText = this.transform.FindChild("Text").GetComponent<Text>();
            _labelColor = _labelText.color;
            gameObject.SetActive(false);
        }

        public void Update() {
            // This check runs before the fade step, so the frame that reaches zero alpha is still
            // drawn and the object hides on the next frame.
            if (_labelColor.a == 0) {
                gameObject.SetActive(false);
            }

            _labelColor.a = Mathf.Clamp01(_labelColor.a - 1 * Time.deltaTime);
            _labelText.color = _labelColor;

            Vector3 p = _playerTransform.position;
            Vector3 t = transform.position;
            t.y += Time.deltaTime * 2f;
            t.z = p.z;
            transform.position = t;
        }
		#endregion
	}
}
