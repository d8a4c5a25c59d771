/*
 * Handles two- and three-wheeled bikes; the back-right wheel is optional, and both the wheels
 * array and updateWheels check for it. OnEnable stores the body's rest rotation. updateWheels
 * leans the body up to 15 degrees about the back axis from _wheelDirection.x, on top of that rest
 * rotation, and rolls every wheel by _wheelRotation.
 */
using UnityEngine;

namespace galveLix{
	public class MotorcycleController : VehicleBase {

		/// <summary>
		/// Protected so SidecarController can include the fork material in its own array.
		/// </summary>
		protected Transform forkTransform;
		protected Renderer forkRenderer;
		
		Transform wheelFront;
		Transform wheelBackLeft;
		Transform wheelBackRight;

		Quaternion _bodyRotation;

		Vector3 _wheelBackLeftLocalPosition;
		Vector3 _wheelBackRightLocalPosition;
		Vector3 _wheelFrontLocalPosition;

		public override void OnEnable(){
			base.OnEnable();
			bodyTransform = transform.FindChild("Body");
			wheelFront = bodyTransform.FindChild("WheelFront");
			wheelBackLeft = bodyTransform.FindChild("WheelBackLeft");
			wheelBackRight = bodyTransform.FindChild("WheelBackRight");
			avatarTransform = bodyTransform.FindChild("Avatar");
			forkTransform = bodyTransform.FindChild("Fork");
			avatarRenderer = avatarTransform.GetComponent<Renderer>();
			bodyRenderer = bodyTransform.GetComponent<Renderer>();
			forkRenderer = forkTransform.GetComponent<Renderer>();
			materials = new Material[]{avatarRenderer.material, bodyRenderer.material, forkRenderer.material};

			// A Transform tests false when FindChild found nothing, which selects the two-wheel
			// layout.
			if(wheelBackRight){
				wheels = new Transform[]{wheelBackLeft, wheelBackRight, wheelFront};
			}else{
				wheels = new Transform[]{wheelBackLeft, wheelFront};
			}

			_bodyRotation = bodyTransform.localRotation;
		}


		public override void updateWheels (Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels (direction, acceleration);

			Quaternion wheelLocalRotation = Quaternion.AngleAxis(_wheelRotation, Vector3.left);
			
			//Body Local Rotation
			bodyTransform.localRotation = Quaternion.AngleAxis(15 * _wheelDirection.x, Vector3.back) * _bodyRotation;
			
			//Wheels Local Rotation
			wheelFront.localRotation = wheelLocalRotation;
			wheelBackLeft.localRotation = wheelLocalRotation;
			if(wheelBackRight){
				wheelBackRight.localRotation = wheelLocalRotation;
			}
		}
	}
}
