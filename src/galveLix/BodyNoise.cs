/*
 * Jitters the child named Body by easing its local position toward a new random point within 0.2
 * units, every frame.
 */
using UnityEngine;

namespace galveLix {
    public class BodyNoise : MonoBehaviour {

        private Transform bodyTransform;

        public void OnEnable() {
            bodyTransform = transform.FindChild("Body");
        }

        public void Update() {
            var position = Random.onUnitSphere * 0.2f;
            bodyTransform.localPosition = Vector3.Lerp(bodyTransform.localPosition, position, 1.8f * Time.deltaTime);
        }
    }
}
