/*
 * Drives a rover with eight wheels and no avatar. OnEnable finds four wheels per side plus the
 * Body and collects only the body's material. updateWheels gives every wheel in the wheels array
 * the same roll angle from the base class.
 */
using UnityEngine;

namespace galveLix{
	public class MoonRoverController : VehicleBase {
		
		Transform wheelLeft_1;
		Transform wheelLeft_2;
		Transform wheelLeft_3;
		Transform wheelLeft_4;
		Transform wheelRight_1;
		Transform wheelRight_2;
		Transform wheelRight_3;
		Transform wheelRight_4;

		public override void OnEnable(){
			base.OnEnable();
			wheelLeft_1 = transform.FindChild("WheelLeft_1");
			wheelLeft_2 = transform.FindChild("WheelLeft_2");
			wheelLeft_3 = transform.FindChild("WheelLeft_3");
			wheelLeft_4 = transform.FindChild("WheelLeft_4");
			wheelRight_1 = transform.FindChild("WheelRight_1");
			wheelRight_2 = transform.FindChild("WheelRight_2");
			wheelRight_3 = transform.FindChild("WheelRight_3");
			wheelRight_4 = transform.FindChild("WheelRight_4");
			bodyTransform = transform.FindChild("Body");
			bodyRenderer = bodyTransform.GetComponent<Renderer>();

			materials = new Material[]{bodyRenderer.material};
			wheels = new Transform[]{wheelLeft_1, wheelLeft_2, wheelLeft_3, wheelLeft_4, wheelRight_1, wheelRight_2, wheelRight_3, wheelRight_4};
		}

		public override void updateWheels (Vector3 direction, Vector3 acceleration)
		{
			base.updateWheels (direction, acceleration);
			
			Quaternion wheelLocalRotation = Quaternion.AngleAxis(_wheelRotation, Vector3.left);
			
			//Wheels Local Rotation
			for(int i=0;i<wheels.Length;i++){
				Transform wheelTransform = wheels[i];
				wheelTransform.localRotation = wheelLocalRotation;
			}
		}
	}
}
