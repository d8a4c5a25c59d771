/*
 * Finds a four-wheeled vehicle's parts by child name and animates the wheels: all four spin about
 * the left axis, and the front two also steer toward the travel direction plus a quarter of the
 * smoothed acceleration, scaled by a turn factor in [0, 1].
 */
namespace galveLix
{
	using UnityEngine;

	using branoren;

	public class VehicleController : VehicleBase
	{
		protected Transform wheelBackLeft;
		protected Transform wheelBackRight;
		protected Transform wheelFrontLeft;
		protected Transform wheelFrontRight;

		[SerializeField]
		[Tooltip( "If 1 - wheels turn as common, if 0 - wheels don't turn at all." )]
		private float _wheelTurnFactor = 1f;

		public float wheelTurnFactor
		{
			get { return _wheelTurnFactor; }
			// The value is clamped to [0, 1], e.g. 1.5 becomes 1.
			set { _wheelTurnFactor = Mathf.Clamp01( value ); }
		}

		public override void OnEnable()
		{
			base.OnEnable();

			wheelBackLeft = transform.FindChild( "WheelBackLeft" );
			wheelBackRight = transform.FindChild( "WheelBackRight" );
			wheelFrontLeft = transform.FindChild( "WheelFrontLeft" );
			wheelFrontRight = transform.FindChild( "WheelFrontRight" );
			avatarTransform = transform.FindChild( "Avatar" );
			bodyTransform = transform.FindChild( "Body" );

			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();
			materials = new Material[] { avatarRenderer.material, bodyRenderer.material };
			wheels = new Transform[] { wheelBackLeft, wheelBackRight, wheelFrontLeft, wheelFrontRight };
		}

		public override void updateWheels( Vector3 direction, Vector3 acceleration )
		{
			base.updateWheels( direction, acceleration );

			Quaternion wheelY = Quaternion.AngleAxis( _wheelRotation, Vector3.left );
			Quaternion directionBasedRotation = Quaternion.identity;

			if( _wheelTurnFactor > 0f )
			{
				// LookRotation of the negated direction aims the wheel; the factor blends from
				// straight ahead, so 0.5 turns the wheels halfway.
				directionBasedRotation = Quaternion.Lerp( directionBasedRotation, Quaternion.LookRotation( -( direction + _wheelDirection * 0.25f ).normalized ), _wheelTurnFactor );
			}

			wheelBackLeft.localRotation = wheelY;
			wheelBackRight.localRotation = wheelY;

			// The spin is applied first and the steering turn on top of it, so the rolling axis
			// follows the steer.
			wheelFrontLeft.localRotation = directionBasedRotation * wheelY;
			wheelFrontRight.localRotation = directionBasedRotation * wheelY;
		}
	}
}
