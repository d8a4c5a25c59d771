/*
 * Holds the state shared by every vehicle body: its wheels with their rest positions, the speed
 * that drives wheel spin and noise, the smoothed acceleration used for steering and lean, and the
 * materials that receive saturation. OnEnable finds and hides the "StateMarket" and "StateRoad"
 * children. marketState disables all colliders and shows the market child, while roadState enables
 * them, shows the road child and resets the transform to the clearance height. Subclasses assign
 * wheels in OnEnable, because Update reads the wheel arrays every frame.
 */
namespace galveLix
{
	using UnityEngine;

	using branoren;

	public class VehicleBase : MonoBehaviour
	{
		public enum Environment
		{
			Day,
			Night,
			Cosmos,
			SilentPictures,
			Autumn,
			Winter
		}

		public enum Type
		{
			Normal,
			Long
		}
		public const Type CONTROLLER_TYPE_FORMULAONE = Type.Normal;

		// Environment preset: day, night, etc.
		[Tooltip( "Environment preset: day, night, etc." )]
		public Environment environment;

		// Type of shell: passenger cars have a normal type, a cargo vehicles are longer in common.
		[Tooltip( "Type of shell: passenger cars have a normal type, a cargo vehicles are longer in common." )]
		public Type type;

		// Ground clearence.
		[Tooltip( "Ground clearence." )]
		public float clearence;

		// Controllability of vehicle.
		[Tooltip( "Controllability of vehicle." )]
		public float controllability = 1f;

		protected Transform avatarTransform;
		protected Transform bodyTransform;
		protected Renderer avatarRenderer;
		protected Renderer bodyRenderer;
		protected Transform stateMarket;
		protected Transform stateRoad;

		protected float _wheelRotation;
		protected Vector3 _wheelDirection = Vector3.zero;

		private Vector3[] _wheelsPositions;
		private Transform[] _wheels;

		private float _noise;
		private float _speed;
		private float _noiseThreshold;

		private Material[] _materials;

		private float _saturation = 1f;
		private bool _visible = true;

		public Vector3 wheelDirection
		{
			get { return _wheelDirection; }
			set { _wheelDirection = value; }
		}

		public Transform[] wheels
		{
			get { return _wheels; }
			set
			{
				_wheels = value;
				// Rest positions are captured on assignment, so the noise oscillates around the
				// pose the wheels had then.
				_wheelsPositions = new Vector3[_wheels.Length];

				for( int i = 0; i < _wheels.Length; i++ )
				{
					Transform wheel = _wheels[i];

					_wheelsPositions[i] = wheel.localPosition;
				}
			}
		}

		public float speed
		{
			get { return _speed; }
			set
			{
				// The noise amplitude is 0.5 percent of speed, e.g. speed 20 gives up to 0.1 units
				// of vertical wheel jitter.
				_noise = value * 0.005f;
				_speed = value;
			}
		}

		public float noiseThreshold
		{
			get { return _noiseThreshold; }
			set { _noiseThreshold = value; }
		}

		public Material[] materials
		{
			get { return _materials; }
			set { _materials = value; }
		}

		public float saturation
		{
			get { return _saturation; }
			set
			{
				_saturation = value;

				// Applies the value to every material at once, so materials must be assigned
				// first.
				foreach( Material material in _materials )
				{
					material.SetFloat( "_Saturation", _saturation );
				}
			}
		}

		public virtual void poolState()
		{
		}

		public virtual void marketState( bool shadowEnabled )
		{
			// Make collider inactive
			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
			foreach( Collider collider in colliders )
			{
				collider.enabled = false;
			}

			// A missing child converts to false, so vehicles without it are skipped.
			if( stateMarket )
			{
				stateMarket.gameObject.SetActive( true );
			}
		}

		public virtual void roadState()
		{
			// make collider active
			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
			foreach( Collider collider in colliders )
			{
				collider.enabled = true;
			}

			if( stateRoad )
			{
				stateRoad.gameObject.SetActive( true );
			}

			transform.localPosition = new Vector3( 0f, clearence, 0f );
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		public virtual bool visible
		{
			get { return _visible; }
			set
			{
				// Only a change toggles the body object; repeating the same value does nothing.
				if( _visible != value )
				{
					_visible = value;
					bodyTransform.gameObject.SetActive( value );
				}
			}
		}

		public virtual void OnEnable()
		{
			stateMarket = transform.FindChild( "StateMarket" );
			stateRoad = transform.FindChild( "StateRoad" );

			if( stateMarket )
			{
				stateMarket.gameObject.SetActive( false );
			}

			if( stateRoad )
			{
				stateRoad.gameObject.SetActive( false );
			}
		}

		public virtual void Update()
		{
			updateWheelsNoise();
		}

		protected void updateWheelsNoise()
		{
			// Every frame moves each wheel 6 * deltaTime of the way toward its rest position plus
			// a random vertical offset within the noise amplitude.
			float lerp = 6f * Time.deltaTime;

			for( int i = 0; i < _wheels.Length; i++ )
			{
				Transform wheel = _wheels[i];
				Vector3 offset = _wheelsPositions[i];

				offset += Vector3.up * Random.Range( -_noise, _noise );
				wheel.localPosition = Vector3.Lerp( wheel.localPosition, offset, lerp );
			}
		}

		public virtual void updateWheels( Vector3 direction, Vector3 acceleration )
		{
			// AngleAxis takes degrees, so the angle grows by 50 degrees per unit of speed per
			// second; speed 10 with a 0.02 s frame adds 10 degrees.
			_wheelRotation = _wheelRotation + 50f * _speed * Time.deltaTime;
			_wheelDirection = Vector3.Lerp( _wheelDirection, acceleration, 6f * Time.deltaTime );
		}
	}
}
