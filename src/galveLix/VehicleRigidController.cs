/*
 * Controls a vehicle whose parts are free rigidbodies: it blows the parts apart with impulses,
 * measures how far an avatar has flown, and pulls all parts back to their rest poses. OnEnable
 * gathers the rigidbodies once and wraps each transform in a ParticleRigidData, so the two
 * collections share indices. assemble makes every part kinematic and starts a blend that Update
 * advances; when the blend ends, each part is snapped to its rest pose, made dynamic with zero
 * velocity, and onCompleteEvent is raised.
 */
namespace galveLix
{
	using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// Wraps one part and remembers its local position and rotation at construction, the pose that
    /// assembly returns it to.
    /// </summary>
    internal class ParticleRigidData
    {
        private Transform _transform;

        public MeshRenderer meshRenderer;
        public Rigidbody rigidbody;

        private Vector3 _originalPosition;
        private Quaternion _originalRotation;

        public ParticleRigidData(Transform transform)
        {
            _transform = transform;
            _originalPosition = transform.localPosition;
            _originalRotation = transform.localRotation;

            meshRenderer = transform.GetComponent<MeshRenderer>();
            rigidbody = _transform.GetComponent<Rigidbody>();
        }

        public Vector3 localPosition
        {
            get { return _transform.localPosition; }

            set { _transform.localPosition = value; }
        }

        public void lerp(Vector3 position, float value)
        {
            // Moves the part a fraction of the way toward its rest pose plus the shared offset, so
            // calls with a growing fraction converge on it.
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, position + _originalPosition, value);
            _transform.localRotation = Quaternion.Lerp(_transform.localRotation, _originalRotation, value);
        }

        public void reset()
        {
            _transform.localPosition = _originalPosition;
            _transform.localRotation = _originalRotation;
            _transform.localScale = Vector3.one;

            meshRenderer.enabled = true;
            // Makes the part dynamic again with no leftover motion from before assembly.
            rigidbody.isKinematic = false;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.velocity = Vector3.zero;
        }
    }

	public class VehicleRigidController : MonoBehaviour
	{
        public System.Action<VehicleRigidController> onCompleteEvent;

        private ParticleRigidData[] _particles;

        private Vector3 _assemblePosition;
        private List<Rigidbody> _particleRigidbodyList = new List<Rigidbody>();
        /// <summary>
        /// -1 means no assembly is running; otherwise the value is its progress from 0 to 1.
        /// </summary>
        private float _assembleLerp = -1f;

        public void addForce(Vector3 force)
        {
            for (int i = 0; i < _particleRigidbodyList.Count; i++)
            {
                Rigidbody rigidbody = _particleRigidbodyList[i];
                Vector3 tempForce = force;

                if (rigidbody.CompareTag("VehicleWheel"))
                {
                    // Wheels get an extra random impulse of length 2 in any direction.
                    tempForce = tempForce + Random.onUnitSphere * 2f;
                }
                else if (rigidbody.CompareTag("VehicleAvatar"))
                {
                    tempForce.z = tempForce.z * 1.75f;
                    // Avatars are thrown up by twice the negated z force, held between 8 and 32:
                    // force.z -10 gives 20, and force.z 5 gives 8.
                    tempForce.y = Mathf.Clamp(-force.z * 2f, 8f, 32f);
                }
                else
                {
                    Transform particleTransform = rigidbody.transform;

                    // Other parts spread sideways by their local x, e.g. x = 2 gives 2.5, and keep
                    // only the force's z.
                    tempForce.x = particleTransform.localPosition.x * 1.25f;
                    tempForce.y = 0f;
                }

                rigidbody.AddForce(tempForce, ForceMode.Impulse);
            }
        }

        public void assemble(Vector3 localPosition)
        {
            _assemblePosition = localPosition;
            _assembleLerp = 0f;

            for (int i = 0; i < _particles.Length; i++)
            {
                Rigidbody rigidbody = _particleRigidbodyList[i];

                rigidbody.isKinematic = true;
            }
        }

        public float getAvatarDistance()
        {
            float maxZ = 0f;

            for (int i = 0; i < _particleRigidbodyList.Count; i++)
            {
                Rigidbody rigidbody = _particleRigidbodyList[i];

                if (rigidbody.CompareTag("VehicleAvatar"))
                {
                    // Distance is measured along negative world z and stays 0 when no avatar lies
                    // on that side.
                    float z = -rigidbody.position.z;

                    if (maxZ < z)
                    {
                        maxZ = z;
                    }
                }
            }

            return maxZ;
        }

		public void Update()
		{
			if( _assembleLerp != -1f )
			{
				// Progress grows by 0.25 per second, so assembly takes about four seconds; Clamp01
				// makes it reach exactly 1.
				_assembleLerp = Mathf.Clamp01( _assembleLerp + 0.25f * Time.deltaTime );

				for( int i = 0; i < _particles.Length; i++ )
				{
                    ParticleRigidData item = _particles[i];

					item.lerp( _assemblePosition, _assembleLerp );
				}

				if( _assembleLerp == 1f )
				{
					for( int i = 0; i < _particles.Length; i++ )
					{
                        ParticleRigidData item = _particles[i];

						item.reset();
					}

					_assembleLerp = -1f;

					// onCompleteEvent needs a listener before assemble runs, since Invoke is
					// called on it directly.
					onCompleteEvent.Invoke( this );
				}
			}
		}

        public void OnEnable()
        {
            // Collection happens only the first time; later enables reuse the lists.
            if (_particleRigidbodyList.Count == 0)
            {
                Rigidbody[] rigidbodies = transform.GetComponentsInChildren<Rigidbody>();
                _particleRigidbodyList = new List<Rigidbody>(rigidbodies);

                _particles = new ParticleRigidData[_particleRigidbodyList.Count];

                int count = 0;

                for (int i = 0; i < _particleRigidbodyList.Count; i++)
                {
                    Rigidbody rigidbody = _particleRigidbodyList[i];

                    _particles[count++] = new ParticleRigidData(rigidbody.transform);
                }
            }
        }
	}
}
