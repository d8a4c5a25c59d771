/*
 * Spins the avatar about its up axis at 350 degrees per second, on top of the normal vehicle
 * update.
 */
using UnityEngine;

namespace galveLix{
	public class DriverlessCarController : VehicleController  {
		Vector3 avatarRotation = Vector3.up * 350;

		public override void Update ()
		{
			base.Update ();
			avatarTransform.Rotate(avatarRotation * Time.deltaTime);
		}
	}
}
