/*
 * Adds a second rear axle to the four-wheel controller; its wheels get vertical noise and spin
 * with the same angle as the rear wheels, without steering.
 */
namespace galveLix
{
	using UnityEngine;

	public class TruckController : VehicleController
	{
		private Transform wheelBackSecondLeft;
		private Transform wheelBackSecondRight;

		private Vector3 _wheelBackSecondLeftLocalPosition;
		private Vector3 _wheelBackSecondRightLocalPosition;

		public override void OnEnable()
		{
			base.OnEnable();

			wheelBackSecondLeft = transform.FindChild( "WheelBackSecondLeft" );
			wheelBackSecondRight = transform.FindChild( "WheelBackSecondRight" );
			// This array replaces the base list of four, so all six wheels get vertical noise.
			wheels = new Transform[] { wheelBackSecondLeft, wheelBackSecondRight, wheelBackLeft, wheelBackRight, wheelFrontLeft, wheelFrontRight };
		}

		public override void updateWheels( Vector3 direction, Vector3 acceleration )
		{
			base.updateWheels( direction, acceleration );

			Quaternion wheelY = Quaternion.AngleAxis( _wheelRotation, Vector3.left );

			wheelBackSecondLeft.localRotation = wheelY;
			wheelBackSecondRight.localRotation = wheelY;
		}
	}
}
