/*
 * Sets up a four-wheeled vehicle whose body material, along with the avatar's, takes the
 * saturation setting.
 */
namespace galveLix
{
	using UnityEngine;

	public class TrojanHorseController : VehicleController
	{
		public override void OnEnable()
		{
			base.OnEnable();

			wheelBackLeft = transform.FindChild( "WheelBackLeft" );
			wheelBackRight = transform.FindChild( "WheelBackRight" );
			wheelFrontLeft = transform.FindChild( "WheelFrontLeft" );
			wheelFrontRight = transform.FindChild( "WheelFrontRight" );
			bodyTransform = transform.FindChild( "Body" );

			bodyRenderer = bodyTransform.GetComponent<Renderer>();

			// Uses the avatarRenderer found by VehicleController.OnEnable.
			materials = new Material[] { avatarRenderer.material, bodyRenderer.material };
			wheels = new Transform[] { wheelBackLeft, wheelBackRight, wheelFrontLeft, wheelFrontRight };
		}
	}
}
