/*
 * Builds a vehicle from a workshop slot saved in PlayerPrefs: the JSON lists parts that are taken
 * from the object pool and placed under the "Container" child, then sorted into avatar, wheel and
 * other lists. Awake must run first to find that container. Each of marketState, roadState and
 * rigidState calls initialize, which loads the slot, removes the Spare components while keeping
 * their materials for the base saturation, and records each wheel's rest rotation and up axis.
 * updateWheels spins the wheels about those axes, and rigidState hands the parts to physics.
 */
namespace galveLix
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	using dralaVio;

	using branoren;

	public class SlotVehicleController : VehicleBase
	{
		//---------------------------------------------
		// Properties (getters only)
		//---------------------------------------------
		public string vehicleName
		{
			get { return _vehicleName; }
		}

		//---------------------------------------------
		// Variables
		//---------------------------------------------
		// Index of saved data or default vehicle.
		[Tooltip("Index of saved data or default vehicle.")]
		public int index = 1;

		// Wheel rotations.
		private Quaternion[] _wheelRotations;

		// Wheel directions.
		private Vector3[] _wheelDirections;

		// Container.
		private Transform _containerTransform;

		// Vehicle name.
		private string _vehicleName = string.Empty;

		// Particle list.
		private List<Transform> _particleDataList = new List<Transform>();

		// Avatar list.
		private List<Transform> _avatarDataList = new List<Transform>();

		// Wheel list.
		private List<Transform> _wheelDataList = new List<Transform>();

		//---------------------------------------------
		// Functions
		//---------------------------------------------
		public void addItem( Transform item, Spare.ItemType type, Vector3 position )
		{
			// With worldPositionStays false, the position and unit scale are relative to the
			// container.
			item.SetParent( _containerTransform, false );
			item.localPosition = position;
			item.localScale = Vector3.one; // correct the scaleFactor
			item.gameObject.SetActive( true );

			// Suspension items become wheels; any type other than Avatar and Suspension goes to
			// the particle list.
			if( type == Spare.ItemType.Avatar )
			{
				_avatarDataList.Add( item );
			}
			else if( type == Spare.ItemType.Suspension )
			{
				_wheelDataList.Add( item );
			}
			else
			{
				_particleDataList.Add( item );
			}
		}

		public void fromJsonString( string data )
		{
			DocumentSerializer document = JsonUtility.FromJson<DocumentSerializer>( data );

			_vehicleName = document.name;

			for( int i = 0; i < document.particles.Length; i++ )
			{
				ParticleSerializer particle = document.particles[i];
				string id = particle.id;

				// A part missing from the pool is loaded once from Resources under
				// Palette/<type>/<id> and then taken from the pool.
				if( !ObjectPool.hasInstance( id ) )
				{
					ObjectPool.poolInstanceFromResourses( "Palette/" + particle.type + "/" + id, 1 );
				}

				GameObject item = ObjectPool.getInstance( id, true );

				item.transform.rotation = particle.rotation;

				addItem( item.transform, particle.type, particle.position );
			}
		}

        private void initialize()
        {
            // Without a saved slot, the parts already under the container are used as they are.
            if ( PlayerPrefs.HasKey( "workshop.Slot_" + index ) )
            {
                string json = PlayerPrefs.GetString("workshop.Slot_" + index);

                fromJsonString(json);
            }

             // swap vehicle's spares into particle presets and save materials references
            Spare[] spares = _containerTransform.GetComponentsInChildren<Spare>();
            materials = new Material[spares.Length];

            for( int i = 0; i < spares.Length; i++ )
            {
                Spare spare = spares[i];
                MeshRenderer renderer = spare.GetComponent<MeshRenderer>();

                // Only the Spare component is removed, not the part, so the MeshRenderer read
                // above stays valid; Renderer.material gives the part its own material instance.
                Destroy( spare ); // destroy helper component
                materials[i] = renderer.material;
            }

            // Rest rotations and up axes are captured before any spin, so updateWheels can apply
            // its angle on top of them every frame.
            _wheelRotations = new Quaternion[_wheelDataList.Count];
            _wheelDirections = new Vector3[_wheelDataList.Count];

            for ( int i = 0; i < _wheelDataList.Count; i++ )
            {
                Transform wheel = _wheelDataList[i];

                _wheelRotations[i] = wheel.localRotation;
                _wheelDirections[i] = wheel.up;
            }

            // Setting wheels also records their rest positions for the base class's vertical
            // noise.
            wheels = _wheelDataList.ToArray();
        }

		public override void marketState( bool shadowEnabled )
		{
			initialize();
			base.marketState( shadowEnabled );
		}

		public override void roadState()
		{
			initialize();
			base.roadState();
		}

		public void rigidState()
		{
			initialize();

			// Base vehicle and particles physical settings
			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
			foreach( Collider collider in colliders )
			{
				collider.isTrigger = false;
			}

			Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
			foreach( Rigidbody rigidbody in rigidbodies )
			{
				rigidbody.isKinematic = false;
				rigidbody.useGravity = true;
			}

			// A direct OnEnable call lets the rigid controller collect the rigidbodies now
			// present; this component is then destroyed, leaving the parts to physics.
			transform.GetComponent<VehicleRigidController>().OnEnable();

			Destroy( this );
		}

		public void Awake()
		{
			// Save container transform
			_containerTransform = transform.FindChild( "Container" );
		}

		public override void updateWheels( Vector3 direction, Vector3 acceleration )
		{
			base.updateWheels( direction, acceleration );

			for( int i = 0; i < wheels.Length; i++ )
			{
				Transform wheel = wheels[i];
				// The accumulated angle turns each wheel about its captured up axis on top of its
				// rest rotation, e.g. 90 degrees is a quarter turn from the saved pose.
				Quaternion rotation = Quaternion.AngleAxis( _wheelRotation, _wheelDirections[i] );

				wheel.localRotation = rotation * _wheelRotations[i];
			}
		}
	}
}
