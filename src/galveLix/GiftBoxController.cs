/*
 * Caches the renderer's material each time the object is enabled and exposes that material's
 * _Saturation shader float as a property.
 */
using UnityEngine;

namespace galveLix {

    public class GiftBoxController : branoren.MonoBehaviourProxy
    {

        private Material _material;

        public void OnEnable()
        {
            Renderer renderer = transform.GetComponent<Renderer>();
            _material = renderer.material;
        }

        public float saturation
        {
            get { return _material.GetFloat("_Saturation"); }
            set { _material.SetFloat("_Saturation", value); }
        }

    }
}
