/*
 * A base component that keeps a string state, which starts as "indefinite", and reads the
 * GameObject's collider, rigidbody and mesh renderer on its first enable. Its local position,
 * rotation and scale properties pass straight through to the transform. Subclasses that override
 * OnEnable must call base.OnEnable so the cached components exist before they use them.
 */
using UnityEngine;
using branoren;

namespace galveLix
{
    public class ObjectBase : MonoBehaviourDispatcher
    {
        public const string STATE_INDEFINITE = "indefinite";
        [SerializeField]
        private string _state = STATE_INDEFINITE;
        protected Collider _collider;
        MeshRenderer _meshRenderer;
        protected Rigidbody _rigidbody;

        /// <summary>
        /// Set after the first lookup, so a pooled object that is disabled and enabled again keeps
        /// its cached components and does not look them up again.
        /// </summary>
        protected bool _isInitialized = false;

        /// <summary>
        /// Virtual so a subclass can react to state changes; PlayerController overrides the setter
        /// and finishes by passing the value back here.
        /// </summary>
        public virtual string state { get { return _state; } set { _state = value; } }

        public Vector3 localPosition { 
            get { return transform.localPosition; } 
            set { transform.localPosition = value; } 
        }
        public Quaternion localRotation { 
            get { return transform.localRotation; } 
            set { transform.localRotation = value; } 
        }
        public Vector3 localScale { 
            get { return transform.localScale; } 
            set { transform.localScale = value; } 
        }
        public MeshRenderer meshRenderer { get { return _meshRenderer; } }

        public virtual void OnEnable()
        {
            if (!_isInitialized) {
                _collider = GetComponent<Collider>();
                _rigidbody = GetComponent<Rigidbody>();
                _meshRenderer = GetComponent<MeshRenderer>();
                _isInitialized = true;
            }
        }

    }
}
