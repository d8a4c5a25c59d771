/*
 * Animates a tracked robot. The base wheel list is left empty, so no wheel noise runs; instead
 * every child of "TrackBack" spins with the shared wheel angle, the body leans with steering and
 * the track texture scrolls with speed. roadState lifts the ParticleSystem on "StateRoad" out of
 * the vehicle, Update keeps it at a fixed offset from the vehicle's parent, and poolState gives it
 * back.
 */
namespace galveLix
{
	using UnityEngine;

	public class SmallRobotController : VehicleBase
	{
		protected Transform runnersTransform;
		protected Transform forkTransform;
		protected Renderer forkRenderer;

		private Transform trackBackTransform;
		private Renderer trackBackRenderer;
		private Transform[] wheelTransforms;
		private Material _trackBackMaterial;
		private float _trackBackMaterialOffset = 0f;

		private Vector3 _wheelBackLeftLocalPosition;
		private Vector3 _wheelBackRightLocalPosition;
		private Vector3 _wheelFrontLocalPosition;

		public override void OnEnable()
		{
			base.OnEnable();

			// Get and save all parts of vehicle
			bodyTransform = transform.FindChild( "Body" );
			trackBackTransform = transform.FindChild( "TrackBack" );
			wheelTransforms = new Transform[trackBackTransform.childCount];

			int i = 0;
			// Iterating a Transform yields its direct children, which fill the array sized by
			// childCount.
			foreach( Transform item in trackBackTransform )
			{
				wheelTransforms[i] = item.transform;
				i = i + 1;
			}

			trackBackRenderer = trackBackTransform.GetComponent<Renderer>();
			_trackBackMaterial = trackBackRenderer.material;
			wheels = new Transform[0];
		}

		private Vector3 _particleLocalPosition;
		private ParticleSystem _particles;

		public override void Update()
		{
			// Play particles when started to move
			base.Update();

			if( _particles != null )
			{
				if( speed > 0f && _particles.isStopped )
				{
					_particles.Play();
				}

				_particles.transform.localPosition = transform.parent.localPosition + _particleLocalPosition;
			}
		}

		public override void poolState()
		{
			stateRoad.SetParent( transform );
			_particles = null;
		}

		public override void roadState()
		{
			base.roadState();
			_particles = stateRoad.GetComponent<ParticleSystem>();

			_particleLocalPosition = stateRoad.localPosition;
			// Under the grandparent, the particles no longer inherit the vehicle's own motion;
			// Update positions them each frame.
			stateRoad.SetParent( transform.parent.parent );
		}

		public override void updateWheels( Vector3 direction, Vector3 acceleration )
		{
			base.updateWheels( direction, acceleration );

			// The lean is 15 degrees per unit of smoothed x acceleration, e.g. x = 0.5 tilts the
			// body 7.5 degrees.
			bodyTransform.localRotation = Quaternion.AngleAxis( 15f * _wheelDirection.x, Vector3.back );

			Quaternion wheelBody = Quaternion.AngleAxis( _wheelRotation, Vector3.left );

			for( int i = 0; i < wheelTransforms.Length; i++ )
			{
				Transform wheel = wheelTransforms[i];

				wheel.localRotation = wheelBody;
			}

			// offset for texture of track
			_trackBackMaterialOffset = Mathf.Repeat( _trackBackMaterialOffset + 0.025f * speed * Time.deltaTime, 1f );
			// The offset grows 0.025 per unit of speed per second and wraps at 1; at speed 20 and
			// 0.02 s per frame it moves 0.01.
			_trackBackMaterial.SetTextureOffset( "_MainTex", new Vector2( _trackBackMaterialOffset, 0f ) );
		}
	}
}
